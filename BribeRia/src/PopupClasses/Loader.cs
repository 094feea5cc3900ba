/*
 * Shows a busy indicator as a popup: a running blue activity spinner centered on a white card,
 * over a black background at 0.8 alpha. The page implements ICommonReceiver but defines no members
 * of its own beyond the constructor and the back-button override.
 */
using Rg.Plugins.Popup.Pages;
using BribeRia.Interfaces;
using BribeRia.HelperClasses;
using Xamarin.Forms;

namespace BribeRia.PopupClasses
{
    public class Loader : PopupPage,ICommonReceiver
    {
        public Loader()
        {
            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                IsEnabled = true,
                IsVisible = true,
                Color = Color.Blue,
                HeightRequest = 70,
                WidthRequest = 70,

            };
            var indicatorLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                Children = { indicator },
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,

            };
            var loader = new StackLayout
            {
                BackgroundColor = Color.White,
                Children = { indicatorLayout },
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10, 10, 10, 10),
                Margin = new Thickness(20, 20, 20, 20),
                Spacing = 20

            };
            Content = loader;

            // An alpha of 0.8 darkens whatever lies beneath the popup while leaving it faintly
            // visible.
            BackgroundColor = new Color(0, 0, 0, 0.8);

        }
        /// <summary>
        /// Returning false reports the back press as not handled by this page, so the default back
        /// handling proceeds.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
