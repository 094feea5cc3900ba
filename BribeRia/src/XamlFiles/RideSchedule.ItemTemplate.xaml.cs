/*
 * Builds in code the list cell that shows one ride schedule entry: a shadowed card whose labels,
 * images and colors are bound by property name to whatever object becomes the cell's binding
 * context. The frame holds an outer grid, which has a narrow colored bar on the left and a content
 * grid on the right. The content grid stacks a header (trip number, escort badge, schedule type),
 * a route block (start and end time and place) and a footer (distance and pick/drop text). Taps on
 * the card go to OnScheduleTapped and taps on the info icon go to Info_Click, both handlers of
 * this page class. Because the bindings use string paths, renaming a model property is not caught
 * at compile time; the matching element just shows nothing.
 */
using Xamarin.Forms;
using BribeRia.ModelClasses;
using System.Net.Http;

using Newtonsoft.Json;

using System.Runtime.CompilerServices;
using BribeRia.Interfaces;

using Xamarin.Forms.Xaml;

namespace BribeRia.XamlFiles
{
    public partial class RideSchedule : ContentPage , ICommonReceiver
    {
        /// <summary>
        /// Every call creates a new, unshared control tree with its own tap recognizers, so the
        /// method can be invoked once per cell without cells interfering; nothing is cached between
        /// calls.
        /// </summary>
        private ViewCell LoadScheduleItemTemplate()
        {
            // cardBackground is applied to both the outer grid and the content grid, so the left
            // type bar is the only part of the card with a different color.
            Color cardBackground = Color.FromHex("#F5F4F4");
            Color darkText = Color.FromHex("#4B4D4D");
            Color greyText = Color.FromHex("#4D4D4D");
            // The medium font size is looked up once and reused by the two header labels, so trip
            // number and schedule type always match in size.
            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            var frSheduled = new ShadowFrame
            {
                Padding = new Thickness(2),
                Margin = new Thickness(3),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The tap is attached to the frame rather than to a child, so a touch anywhere on the
            // card, including on labels and images, reaches OnScheduleTapped.
            var tap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // Each cell gets its own recognizer, so the handler is subscribed once per built cell
            // and receives the tapped frame as sender.
            tap.Tapped += OnScheduleTapped;
            frSheduled.GestureRecognizers.Add(tap);

            var outerGrid = new Grid
            {
                Margin = new Thickness(3),
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = cardBackground
            };
            // The outer grid has a single Auto row, so the type bar in column 0 stretches to
            // whatever height the content grid in column 1 needs.
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The bar column is fixed at 8 units wide; the star column gives all remaining width
            // to the content.
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var typeBar = new BoxView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // The bar and the schedule type label both bind to ScheduleTypeColor, so the side
            // stripe always matches the type text color; the bound value must be a Color.
            typeBar.SetBinding(VisualElement.BackgroundColorProperty, "ScheduleTypeColor");
            Grid.SetRow(typeBar, 0);
            Grid.SetColumn(typeBar, 0);
            outerGrid.Children.Add(typeBar);

            var contentGrid = new Grid
            {
                Padding = new Thickness(8, 4, 4, 4),
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                BackgroundColor = cardBackground
            };
            // Rows are header (Auto), route (Star, takes leftover height) and footer (Auto); the
            // child grids are placed by row index 0, 1 and 2 further down.
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(contentGrid, 0);
            Grid.SetColumn(contentGrid, 1);

            // Header: trip number, escort badge, schedule type
            var headerGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill
            };
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // The Star/Auto/Star columns put the escort badge between the trip number and the type
            // label, with the two labels sharing the remaining width equally.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 0);

            var tripNumberLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumSize,
                TextColor = darkText
            };
            // The format wraps the bound value, so a TripNumber of 42 is shown as "Trip No - 42".
            tripNumberLabel.SetBinding(Label.TextProperty, "TripNumber", stringFormat: "Trip No - {0}");
            Grid.SetRow(tripNumberLabel, 0);
            Grid.SetColumn(tripNumberLabel, 0);
            headerGrid.Children.Add(tripNumberLabel);

            var escortImage = new Image
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                Source = ImageSource.FromFile("escorts.png"),
                HeightRequest = 30,
                WidthRequest = 60
            };
            // The badge is shown or hidden purely by IsEscort, which therefore must be a bool on
            // the bound item.
            escortImage.SetBinding(VisualElement.IsVisibleProperty, "IsEscort");
            Grid.SetRow(escortImage, 0);
            Grid.SetColumn(escortImage, 1);
            headerGrid.Children.Add(escortImage);

            var scheduleTypeLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumSize
            };
            // The type label's text color comes from the binding instead of a fixed color, unlike
            // the other header label.
            scheduleTypeLabel.SetBinding(Label.TextColorProperty, "ScheduleTypeColor");
            scheduleTypeLabel.SetBinding(Label.TextProperty, "ScheduleType");
            Grid.SetRow(scheduleTypeLabel, 0);
            Grid.SetColumn(scheduleTypeLabel, 2);
            headerGrid.Children.Add(scheduleTypeLabel);

            contentGrid.Children.Add(headerGrid);

            // Route: start and end time and place
            var routeGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0,
                Padding = new Thickness(0, 4, 0, 4)
            };
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            routeGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Column 0 is a fixed 15-unit lane for the start, dotted and end markers. The four
            // star columns split the rest equally, and because place labels span columns 2 to 4, a
            // remaining width of 200 gives the time 50 and the place 150.
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15) });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            routeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(routeGrid, 1);
            Grid.SetColumn(routeGrid, 0);

            // The route is three rows: start marker, time and source in row 0, the connector in
            // row 1, and end marker, time and destination in row 2.
            var startImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("greencircle.png"),
                HeightRequest = 20,
                WidthRequest = 20
            };
            Grid.SetRow(startImage, 0);
            Grid.SetColumn(startImage, 0);
            routeGrid.Children.Add(startImage);

            var startTimeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = greyText
            };
            startTimeLabel.SetBinding(Label.TextProperty, "TripStartTime");
            Grid.SetRow(startTimeLabel, 0);
            Grid.SetColumn(startTimeLabel, 1);
            routeGrid.Children.Add(startTimeLabel);

            var sourceLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = greyText
            };
            sourceLabel.SetBinding(Label.TextProperty, "TripSource");
            Grid.SetRow(sourceLabel, 0);
            Grid.SetColumn(sourceLabel, 2);
            // Spanning three star columns gives the place name three quarters of the non-marker
            // width, leaving the time a quarter.
            Grid.SetColumnSpan(sourceLabel, 3);
            routeGrid.Children.Add(sourceLabel);

            var dottedLineImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("dottedline.png"),
                HeightRequest = 13,
                WidthRequest = 5
            };
            // The dotted image sits in the marker lane between the two circles so the start and
            // end points look connected.
            Grid.SetRow(dottedLineImage, 1);
            Grid.SetColumn(dottedLineImage, 0);
            routeGrid.Children.Add(dottedLineImage);

            var separator = new BoxView
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Black,
                HeightRequest = 0.5,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 1);
            Grid.SetColumn(separator, 2);
            Grid.SetColumnSpan(separator, 3);
            routeGrid.Children.Add(separator);

            var endImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("redcircle.png"),
                HeightRequest = 20,
                WidthRequest = 20
            };
            Grid.SetRow(endImage, 2);
            Grid.SetColumn(endImage, 0);
            routeGrid.Children.Add(endImage);

            var endTimeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = greyText
            };
            endTimeLabel.SetBinding(Label.TextProperty, "TripEndTime");
            Grid.SetRow(endTimeLabel, 2);
            Grid.SetColumn(endTimeLabel, 1);
            routeGrid.Children.Add(endTimeLabel);

            var destinationLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                TextColor = greyText
            };
            destinationLabel.SetBinding(Label.TextProperty, "TripDestination");
            Grid.SetRow(destinationLabel, 2);
            Grid.SetColumn(destinationLabel, 2);
            Grid.SetColumnSpan(destinationLabel, 3);
            routeGrid.Children.Add(destinationLabel);

            contentGrid.Children.Add(routeGrid);

            // Footer: info marker, distance, pick/drop description
            var footerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0
            };
            // The footer has one Star row and two equal star columns: distance on the left half,
            // pick/drop text on the right half.
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            footerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            Grid.SetRow(footerGrid, 2);
            Grid.SetColumn(footerGrid, 0);

            // A horizontal stack keeps the info icon and distance text side by side; if the icon
            // is hidden, the distance text moves into its place.
            var distanceStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(distanceStack, 0);
            Grid.SetColumn(distanceStack, 0);

            var infoImage = new Image
            {
                Source = ImageSource.FromFile("info.png"),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 20,
                WidthRequest = 20
            };
            // IsInfoRequired must be a bool; when it is false the icon is invisible and cannot
            // receive taps.
            infoImage.SetBinding(VisualElement.IsVisibleProperty, "IsInfoRequired");
            // The icon tells why the distance is missing.
            var infoTap = new TapGestureRecognizer();
            // This recognizer belongs to the icon only. The icon is also inside the card frame,
            // which has its own tap, so both handlers may be involved in a tap on the icon.
            infoTap.Tapped += Info_Click;
            infoImage.GestureRecognizers.Add(infoTap);
            distanceStack.Children.Add(infoImage);

            var lblDist = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromHex("#033345")
            };
            // The distance text is bound as given; no format is applied, so units or wording must
            // already be part of TripDist.
            lblDist.SetBinding(Label.TextProperty, "TripDist");
            distanceStack.Children.Add(lblDist);

            footerGrid.Children.Add(distanceStack);

            var pickDropStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(pickDropStack, 0);
            Grid.SetColumn(pickDropStack, 1);

            var pickDropLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = darkText
            };
            pickDropLabel.SetBinding(Label.TextProperty, "PickDropDesc");
            pickDropStack.Children.Add(pickDropLabel);

            footerGrid.Children.Add(pickDropStack);

            // The footer goes into row 2 of the content grid, and the content grid goes into
            // column 1 of the outer grid, next to the type bar.
            contentGrid.Children.Add(footerGrid);
            outerGrid.Children.Add(contentGrid);

            // The frame's content is set only after the whole grid tree is assembled, making the
            // frame the root of the cell.
            frSheduled.Content = outerGrid;

            // The frame, with its tap recognizer, becomes the cell's view, so the whole card is
            // the tappable area of the list row.
            return new ViewCell { View = frSheduled };
        }
    }
}
