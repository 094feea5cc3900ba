/*
 * Builds the profile page in code as a pull-to-refresh list of ProfileRowTemplate rows. The page
 * also has a bottom network bar and a hidden no-details hint, over which lie two hidden
 * full-screen layers for waiting and activity. Later children of MasterRelativeLayout draw on top
 * of earlier ones. The back button swaps the app's main page for a new MasterDriver page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace BribeRia.XamlFiles
{
    public partial class Profile : ContentPage
    {
        #region MEMBERS
        List<ModelClasses.ProfileDetails> lstgroupdata;
        #endregion

        #region Xaml.cs-methods
        // Back button pressed
        private void DestroyPage()
        {
             App.Current.MainPage = new MasterDriver(DriverMobNo, false);
        }

        public void BackPressed()
        {
            DestroyPage();
        }
        #endregion
    }

    public partial class Profile
    {
        #region XAML ELEMENTS
        RelativeLayout MasterRelativeLayout;
        ListView lstProfile;
        StackLayout slNetworkError, slNoDetails, overlay, ShowActivityInd;
        Label lblActivityText, lblNetworkmsg;
        #endregion

        private void InitializeComponent()
        {
            Color themeBlue = Color.FromHex("#0033A0");

            Title = "Profile";

            var backItem = new ToolbarItem
            {
                Icon = "backbtn.png",
                Order = ToolbarItemOrder.Primary
            };
            backItem.Activated += BackPressed;
            ToolbarItems.Add(backItem);

            MasterRelativeLayout = new RelativeLayout
            {
                BackgroundColor = Color.White
            };

            // Profile list
            lstProfile = new ListView
            {
                HorizontalOptions = LayoutOptions.Fill,
                IsPullToRefreshEnabled = true,
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(new ProfileRowTemplate().LoadDataTemplate)
            };

            var listHolder = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5)
            };
            listHolder.Children.Add(lstProfile);

            var listScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = listHolder
            };

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            contentStack.Children.Add(listScroll);
            MasterRelativeLayout.Children.Add(contentStack,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Network error banner
            lblNetworkmsg = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                BackgroundColor = themeBlue
            };

            var networkBar = new StackLayout
            {
                BackgroundColor = themeBlue,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10)
            };
            networkBar.Children.Add(lblNetworkmsg);

            slNetworkError = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            slNetworkError.Children.Add(networkBar);
            MasterRelativeLayout.Children.Add(slNetworkError,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.9),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.1));

            // No details hint
            var infoImage = new Image
            {
                Source = "infoicon.png",
                HeightRequest = 150,
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(infoImage, 0);

            var pullLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = "Pull To Refresh",
                FontSize = 15,
                TextColor = themeBlue
            };
            Grid.SetRow(pullLabel, 0);

            var noDetailsGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                RowSpacing = 0
            };
            noDetailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            noDetailsGrid.Children.Add(infoImage);
            noDetailsGrid.Children.Add(pullLabel);

            slNoDetails = new StackLayout
            {
                IsVisible = false
            };
            slNoDetails.Children.Add(noDetailsGrid);
            MasterRelativeLayout.Children.Add(slNoDetails,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.4),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.1));

            // Please wait overlay
            var waitImage = new Image
            {
                Source = "caricon.png",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit,
                HeightRequest = 40,
                WidthRequest = 40
            };
            Grid.SetRow(waitImage, 0);
            Grid.SetColumn(waitImage, 1);

            var waitLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 30,
                Font = Font.SystemFontOfSize(NamedSize.Large),
                TextColor = Color.Black,
                Text = "Please Wait ..."
            };
            Grid.SetRow(waitLabel, 0);
            Grid.SetColumn(waitLabel, 2);
            Grid.SetColumnSpan(waitLabel, 3);

            var waitGrid = new Grid();
            waitGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            waitGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            waitGrid.Children.Add(waitImage);
            waitGrid.Children.Add(waitLabel);

            var waitFrame = new Frame
            {
                IsClippedToBounds = false,
                HasShadow = false,
                CornerRadius = 10,
                HeightRequest = 50,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Content = waitGrid
            };

            var waitHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5)
            };
            waitHolder.Children.Add(waitFrame);

            overlay = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = new Color(0, 0, 0, 0.8)
            };
            overlay.Children.Add(waitHolder);
            MasterRelativeLayout.Children.Add(overlay,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // Activity indicator
            var activityIndicator = new ActivityIndicator
            {
                Color = Color.LightGreen,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 75,
                WidthRequest = 75,
                IsRunning = true,
                IsVisible = true
            };

            lblActivityText = new Label
            {
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };

            var activityHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            activityHolder.Children.Add(activityIndicator);
            activityHolder.Children.Add(lblActivityText);

            ShowActivityInd = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.FromRgba(0, 0, 0, 128)
            };
            ShowActivityInd.Children.Add(activityHolder);
            MasterRelativeLayout.Children.Add(ShowActivityInd,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Content = MasterRelativeLayout;
        }
    }
    public partial class Profile : ContentPage
    {
        public Profile()
        {
            InitializeComponent();
        }

    }
}
