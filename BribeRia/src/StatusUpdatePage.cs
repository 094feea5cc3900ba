/*
 * Builds a small page in code that shows the message for a trip's status and an OK button. The
 * constructor keeps the status, trip number and mobile number in fields so the click handler can
 * choose the next page. The back arrow is hidden, and a hardware back press returns to the root
 * page instead of popping one level.
 */
using System;
using BribeRia.HelperClasses;
using BribeRia.XamlFiles;
using Xamarin.Forms;

namespace BribeRia
{
    /// <summary>
    /// Shown by the ride request when the trip has already moved on (its CurrentStatus is not 0):
    /// the status text, and a button that opens the page for that status as the schedule does.
    /// </summary>
    public class StatusUpdatePage : ContentPage
    {
        /// <summary>
        /// Compared against the Constants trip action codes in OnContinueClicked to pick where OK
        /// leads.
        /// </summary>
        int tripStatus;
        string tripNumber = string.Empty;
        string mobileNumber = string.Empty;

        public StatusUpdatePage(int status, string tripNo = null, string mobileNo = null)
        {
            tripStatus = status;
            // tripNo and mobileNo stay null when omitted and are passed on as they are; a null
            // tripNo leaves the title as PAGE_TRIP alone, since concatenating null adds nothing.
            tripNumber = tripNo;
            mobileNumber = mobileNo;
            Title = Constants.PAGE_TRIP + tripNo;
            // Hides the toolbar back arrow; the hardware back key is handled by
            // OnBackButtonPressed below.
            NavigationPage.SetHasBackButton(this, false);

            var lblStatus = new Label
            {
                Text = Constants.GetNotifyToaster(status),
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.FromHex(Constants.color_brandingBlue),
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var btnContinue = new Button
            {
                Text = "OK",
                TextColor = Color.White,
                BackgroundColor = Color.FromHex(Constants.color_brandingBlue),
                HorizontalOptions = LayoutOptions.Center
            };
            btnContinue.Clicked += OnContinueClicked;

            Content = new StackLayout
            {
                Padding = new Thickness(20),
                Spacing = 30,
                VerticalOptions = LayoutOptions.Center,
                Children = { lblStatus, btnContinue }
            };
        }

        /// <summary>
        /// Status 1 opens the trip details; 3, 4, 9, 11 and 12 the progress page; any other status
        /// goes back to the schedule.
        /// </summary>
        async void OnContinueClicked(object sender, EventArgs e)
        {
            if (tripStatus == Constants.action_Trip_Accept)
            {
                // The final true marks the page as opened from the schedule, so TripDetails loads
                // the trip by number when it appears, and that load fills in PageData, RideType
                // and StartTime.
                await Navigation.PushAsync(new TripDetails(mobileNumber, string.Empty, string.Empty, null, tripNumber, string.Empty, string.Empty, true), true);
            }
            else if (tripStatus == Constants.action_Trip_Start || tripStatus == Constants.action_Trip_End || tripStatus == Constants.action_Trip_Panic_End || tripStatus == Constants.action_Trip_RoundTrip || tripStatus == Constants.action_Trip_Cancel)
            {
                await Navigation.PushAsync(new ProgressPage(tripNumber, mobileNumber, true, true), true);
            }
            else
            {
                // Any status not matched above clears the whole stack back to its first page.
                await Navigation.PopToRootAsync();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true cancels the default single pop, and the navigation to the root is
            // posted to the main thread instead.
            Device.BeginInvokeOnMainThread(() => Navigation.PopToRootAsync());
            return true;
        }
    }
}
