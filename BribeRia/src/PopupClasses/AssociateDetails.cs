/*
 * Builds a popup card that shows one associate's details from plain string arguments. The header
 * row holds a group of icons and a close icon. Below it are caption, colon and value rows and then
 * caption-over-value blocks, all on a white card inside a vertically scrolling view. The
 * constructor does all the work. The properties below are factories that build a new,
 * preconfigured control on every read, so reading the same property twice yields two separate
 * controls. The lat and lng fields carry the coordinates from the constructor into the navigation
 * icon's tap handler.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;

namespace BribeRia.PopupClasses
{
    public class AssociateDetails : PopupPage
    {
        /// <summary>
        /// Coordinates read by the navigation tap handler; both must be non-empty for a tap on the
        /// navigation icon to do anything.
        /// </summary>
        public string lat = string.Empty;
        public string lng = string.Empty;
        /// <summary>
        /// Gender, SplCondition and Navi are used as image sources for the header icons,
        /// isNaviVisible shows or hides the navigation icon, and the remaining strings become label
        /// text.
        /// </summary>
        public AssociateDetails(string Type, string Gender, string SplCondition, string Navi,bool isNaviVisible, string AssociateID, string AssociateName, string Location, 
            string Time, string NavigationLatitude, string NavigationLongitude, string AssociateAddress,string Facility, bool isClose)
        {
            // If any step throws, the remaining steps are skipped and Content is never assigned,
            // because the assignment is the last statement in this block.
            try
            {
                // A null coordinate is stored as an empty string, so the fields hold either a
                // given value or empty, never null.
                lat = String.IsNullOrEmpty(NavigationLatitude) ? String.Empty : NavigationLatitude;
                lng = String.IsNullOrEmpty(NavigationLongitude) ? String.Empty : NavigationLongitude;

                // The header row holds two children in this order: the icon group, then the
                // close-icon container pushed to the end.
                var journeyRow = GetHorizontalRow1LayoutInstance;
                var genderlayout = GetHorizontalRow1FirstLayoutInstance;
              

                // All header icons share a 40 by 40 size. Only their horizontal options and
                // sources differ.
                var SplConditionImageInstance = new Image
                {
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Source = SplCondition,
                    HeightRequest=40,
                };
                var GenderImageInstance = new Image
                {
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Source = Gender,
                    HeightRequest= 40,
                };
                // This icon is shown only when isNaviVisible is true. Its source comes from the
                // Navi argument.
                var NavigationImageInstance = new Image
                {
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Source = Navi,
                    IsVisible= isNaviVisible,
                    HeightRequest = 40,
                };

                // Icons appear left to right as gender, special condition, then navigation,
                // following the order they are added.
                genderlayout.Children.Add(GenderImageInstance);
                genderlayout.Children.Add(SplConditionImageInstance);
                genderlayout.Children.Add(NavigationImageInstance);


                var closeIconLayout = GetHorizontalRow1SecondLayoutInstance;  
                
                // The close icon's source is a fixed image file name rather than an argument.
                var CloseImageInstance = new Image
                {
                    WidthRequest = 40,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    Source = "cancel.png",
                    HeightRequest = 40,

                };

                closeIconLayout.Children.Add(CloseImageInstance);

                journeyRow.Children.Add(genderlayout);
                journeyRow.Children.Add(closeIconLayout);


                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.NumberOfTapsRequired = 1;
                // Navigation starts only when both lat and lng are non-empty. It passes them to
                // DependencyServicesHelper.LaunchNavigation and then pops this popup with
                // animation. If either coordinate is missing, the tap does nothing and the popup
                // stays open. Exceptions from the launch or the pop are caught and dropped.
                tapGestureRecognizer.Tapped += (s, e) => {
                    try {

                        if (!String.IsNullOrEmpty(lat) && !String.IsNullOrEmpty(lng))
                        {

                            DependencyServicesHelper.LaunchNavigation(lat, lng);
                            PopupNavigation.PopAsync(true);

                        }

                    }
                    catch (Exception ) {
                    }
                };

                var closeTapGestureRecognizer = new TapGestureRecognizer();
                closeTapGestureRecognizer.NumberOfTapsRequired = 1;
                // Closing pops the popup with animation and does nothing else. Any exception is
                // caught and dropped.
                closeTapGestureRecognizer.Tapped += (s, e) => {
                    try {

                        PopupNavigation.PopAsync(true);

                    }
                    catch (Exception ) {
                    }
                };

                // The recognizers are attached to the icon images themselves, so only taps on the
                // icons, not on the rest of the header row, trigger navigation or closing.
                NavigationImageInstance.GestureRecognizers.Add(tapGestureRecognizer);
                CloseImageInstance.GestureRecognizers.Add(closeTapGestureRecognizer);


                var journeyLayout = GetScrollviewLayoutInstance;

                var scrollView = new ScrollView();

                var innerStack = GetVerticalLayoutInstance;

                // Each read of GetHorizontalLayoutInstance builds a new StackLayout, so col1, col2
                // and col3 are three distinct rows with identical settings.
                var col1 = GetHorizontalLayoutInstance;
                var col2 = GetHorizontalLayoutInstance;
                var col3 = GetHorizontalLayoutInstance;

                // col4 and col5 are vertical stacks. They put each caption above its value, unlike
                // the side-by-side rows.
                var col4 = GetVerticalLayout;
                var col5 = GetVerticalLayout;


                // Every side-by-side row is a caption, a bold colon and a value label. The caption
                // has a fixed WidthRequest of 120, so the colons line up across rows. The value
                // label truncates at its tail when the text is too long.
                var startLabel1 = GetStartLabelInstance;
                startLabel1.FontAttributes = FontAttributes.Bold;
                startLabel1.Text = "Type";
                var centerLabel1 = GetCenterLabelInstance;
                centerLabel1.FontAttributes = FontAttributes.Bold;
                centerLabel1.Text = ":";
                var endLabel1 = GetStartAssociateDetails;
                endLabel1.Text = Type;



                col1.Children.Add(startLabel1);
                col1.Children.Add(centerLabel1);
                col1.Children.Add(endLabel1);

                var startLabel2 = GetStartLabelInstance;
                startLabel2.FontAttributes = FontAttributes.Bold;
                startLabel2.Text = "Associate ID";


                var centerLabel2 = GetCenterLabelInstance;
                centerLabel2.FontAttributes = FontAttributes.Bold;
                centerLabel2.Text = ":";
                var endLabel2 = GetStartAssociateDetails;
                endLabel2.Text = AssociateID;


                col2.Children.Add(startLabel2);
                col2.Children.Add(centerLabel2);
                col2.Children.Add(endLabel2);


                var startLabel3 = GetStartLabelInstance;
                startLabel3.FontAttributes = FontAttributes.Bold;
                startLabel3.Text = "Name";

                var centerLabel3 = GetCenterLabelInstance;
                centerLabel3.FontAttributes = FontAttributes.Bold;
                centerLabel3.Text = ":";
                var endLabel3 = GetStartAssociateDetails;
                // The name passes through CommonUtility.Trim_Text before display. Type,
                // AssociateID and Time are shown exactly as passed.
                endLabel3.Text = HelperClasses.CommonUtility.Trim_Text(AssociateName);
                col3.Children.Add(startLabel3);
                col3.Children.Add(centerLabel3);
                col3.Children.Add(endLabel3);

                // col7 carries the Time row. It is placed after the Name row when innerStack is
                // filled.
                var col7 = GetHorizontalLayoutInstance;

                var startLabel5 = GetStartLabelInstance;
                startLabel5.FontAttributes = FontAttributes.Bold;
                startLabel5.Text = "Time";

                var centerLabel5 = GetCenterLabelInstance;
                centerLabel5.FontAttributes = FontAttributes.Bold;
                centerLabel5.Text = ":";
                var endLabel5 = GetStartAssociateDetails;       
                endLabel5.Text = Time;

                col7.Children.Add(startLabel5);
                col7.Children.Add(centerLabel5);
                col7.Children.Add(endLabel5);

                // layout stacks the address blocks with col5 (Home Location) first and col4
                // (Facility, then Nodal Point) second. That is the order of the Children.Add calls
                // below, not the order the blocks were built.
                var layout = GetVerticalLayout;

                var startlabellayout = GetStartLabelInstance;
                startlabellayout.FontAttributes = FontAttributes.Bold;
                startlabellayout.Text = "Facility";

                // Long-text values sit under their caption and truncate at the tail.
                var endlabellayout = GetLocationNaddressLayout;
                endlabellayout.Text = HelperClasses.CommonUtility.Trim_Text(Facility);
              
                col4.Children.Add(startlabellayout);
                col4.Children.Add(endlabellayout);

                var startlabellayout2 = GetStartLabelInstance;
                startlabellayout2.FontAttributes = FontAttributes.Bold;
                startlabellayout2.Text = "Nodal Point";

                var endlabellayout2 = GetLocationNaddressLayout;
                endlabellayout2.Text = HelperClasses.CommonUtility.Trim_Text(Location);

                col4.Children.Add(startlabellayout2);
                col4.Children.Add(endlabellayout2);

                var startlabellayout3 = GetStartLabelInstance;
                startlabellayout3.FontAttributes = FontAttributes.Bold;
                startlabellayout3.Text = "Home Location";

                var endlabellayout3 = GetLocationNaddressLayout;
                endlabellayout3.Text = HelperClasses.CommonUtility.Trim_Text(AssociateAddress);

                col5.Children.Add(startlabellayout3);
                col5.Children.Add(endlabellayout3);

                layout.Children.Add(col5);
                layout.Children.Add(col4);

                // The final vertical order in the card is Type, Associate ID, Name, Time, Home
                // Location, Facility, Nodal Point.
                innerStack.Children.Add(col1);
                innerStack.Children.Add(col2);
                innerStack.Children.Add(col3);
                innerStack.Children.Add(col7);
                innerStack.Children.Add(layout);
                // The white card wraps an inner stack with the header row above the detail rows.
                // The 10-unit margin on every side leaves the popup background visible around the
                // card.
                var frame = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Children =
                       {
                            new StackLayout
                            {
                                Children =
                                {
                                    journeyRow,
                                    innerStack
                                }
                            }
                       },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 5, 5, 5),
                    Margin = new Thickness(10, 10, 10, 10),
                    Spacing = 5,
                };



                // The card goes inside a vertical, clipped ScrollView, so content taller than the
                // popup scrolls instead of overflowing.
                ScrollView scroll = new ScrollView()
                {
                    Orientation = ScrollOrientation.Vertical,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.FillAndExpand, Content = frame
                };

                // Content is set only once the whole tree has been built.
                Content = scroll;
            }
            catch (Exception )
            {

            }
        }

        /// <summary>
        /// Builds a new horizontal row on every read. It fills the width without expanding and is
        /// used for the caption, colon and value rows.
        /// </summary>
        public StackLayout GetHorizontalLayoutInstance
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,

                    HorizontalOptions = LayoutOptions.Fill,

                };

            }
        }

        /// <summary>
        /// Header row factory. It expands horizontally with 5 units of padding.
        /// </summary>
        public StackLayout GetHorizontalRow1LayoutInstance
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 5

                };

            }
        }

        /// <summary>
        /// Icon-group factory. It is centered and expanding, with 20 units between icons plus 10
        /// units of padding and margin.
        /// </summary>
        public StackLayout GetHorizontalRow1FirstLayoutInstance
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 10,
                    Margin = new Thickness(10, 10, 10, 10),
                    Spacing = 20,

                };

            }
        }
        /// <summary>
        /// Close-icon container factory. EndAndExpand pushes it to the right end of the header row.
        /// </summary>
        public StackLayout GetHorizontalRow1SecondLayoutInstance
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Padding = 5,
                    Spacing = 5


                };


            }
        }

        /// <summary>
        /// Builds a new vertical, clipped ScrollView that fills and expands vertically. No content
        /// is set.
        /// </summary>
        public ScrollView GetScrollviewLayoutInstance
        {
            get
            {
                return new ScrollView()
                {
                    Orientation = ScrollOrientation.Vertical,
                    IsClippedToBounds = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };

            }
        }
        /// <summary>
        /// Vertical stack that fills the width with default spacing and no padding. Compare
        /// GetVerticalLayoutInstance, which expands and adds spacing and padding.
        /// </summary>
        public StackLayout GetVerticalLayout
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.Fill,
                };

            }
        }

        /// <summary>
        /// Vertical stack that expands horizontally, with 5 units of spacing and 10 units of
        /// padding. It holds all the detail rows.
        /// </summary>
        public StackLayout GetVerticalLayoutInstance
        {
            get
            {
                return new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 5,
                    Padding = 10,
                };
            }
        }
        /// <summary>
        /// Caption label with black, start-aligned text in the platform's Small named font size.
        /// The fixed 120 width keeps every caption column the same.
        /// </summary>
        public Label GetStartLabelInstance
        {
            get
            {
                return new Label { 
                    HorizontalTextAlignment = TextAlignment.Start, 
                    TextColor = Color.FromHex("#000000"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    WidthRequest = 120
                };
            }
        }

        /// <summary>
        /// Centered black label, used here only for the colon separators.
        /// </summary>
        public Label GetCenterLabelInstance
        {
            get
            {
                return new Label { HorizontalTextAlignment = TextAlignment.Center, 
                    TextColor = Color.Black };
            }
        }

        /// <summary>
        /// Start-aligned image with no source set. The caller has to supply one.
        /// </summary>
        public Image GetStartImageInstance
        {
            get
            {
                return new Image
                {
                    HorizontalOptions = LayoutOptions.Start,
                };

            }

        }
        /// <summary>
        /// Value label with black, start-aligned text that is cut at the tail instead of wrapping.
        /// Its settings match GetLocationNaddressLayout.
        /// </summary>
        public Label GetStartAssociateDetails
        {
            get
            {
                return new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.FromHex("#000000"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
            }

        }
        /// <summary>
        /// Value label for the caption-over-value blocks, with black, start-aligned text that is
        /// cut at the tail.
        /// </summary>
        public Label GetLocationNaddressLayout
        {
            get
            {
                return new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = Color.FromHex("#000000"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                };
            }

        }
        /// <summary>
        /// End-aligned black label factory.
        /// </summary>
        public Label GetEndLabelInstance
        {
            get
            {
                return new Label { HorizontalTextAlignment = TextAlignment.End, TextColor = Color.Black };
            }
        }

        /// <summary>
        /// Binds the given label's Text to the property path bindingtype on its BindingContext. It
        /// returns the same label instance, so the call can be used inline.
        /// </summary>
        public Label SetBindingForLabel(Label lbl, string bindingtype)
        {
            lbl.SetBinding(Label.TextProperty, new Binding(bindingtype));
            return lbl;
        }
    }
}
