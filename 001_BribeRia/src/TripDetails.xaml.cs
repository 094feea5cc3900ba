using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using BribeRia.HelperClasses;
using System.Runtime.CompilerServices;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using BribeRia.ConfigurationClass;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using BribeRia.XamlFiles;

namespace BribeRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetails : ContentPage, INotifyPropertyChanged
    {
        #region Refresh

        private async Task RefreshRequested()
        {
            lvAssociates.IsRefreshing = true;
            lblLoadingText.Text = "Refreshing...";

            // The reload runs off the UI thread so the list can keep showing its refresh spinner;
            // IsRefreshing is cleared only after it finishes.
            await Task.Run((() =>
            {
                BindDetailsToPageOnAppearing();
            }));

            lvAssociates.IsRefreshing = false;
        }
        #endregion

        #region Actual "Load Trip Data" part

        protected async override void OnAppearing()
        {

            base.OnAppearing();
            lblActivityText.Text ="Loading Trip...";
            ShowActivityInd.IsVisible = true;
            ParentStack.IsVisible = false;
            // The content stays hidden behind the activity indicator until the trip is bound, so
            // stale or half-filled details are never shown.
            await Task.Run((() =>
            {
                BindDetailsToPageOnAppearing();
            }));
            ParentStack.IsVisible = true;
            ShowActivityInd.IsVisible = false;
        }
        #endregion

        #region Enable Start Ride
        private void IsStartLayoutEnabled()
        {
            // With validation enabled, the start location decides which controls appear; otherwise
            // the start prompt is shown directly and IsRange is forced true.
            if (ConfigurationHelper.Is_Trip_Start_Validation_Enabled)
            {
                ValidateStartLocationAndStartRide();
            }
            else
            {
                gotonavi.IsVisible = false;
                Start.IsVisible = true;
                Start1.IsVisible = false;
                lblTripCantStart.IsVisible = false;
                Startpopup.IsVisible = true;
                slNoStartRide.IsVisible = false;
                slLatLngs.IsVisible = false;
                slStartRide.IsVisible = true;
                IsRange = true;
            }
        }
        #endregion

        #region When Start Ride is clicked popup will open

        public async void StartRideProcess()
        {
            // IsClicked is reset just before it is tested, so the guard below always passes on
            // entry and does not block a repeat tap.
            IsClicked = false;
            Device.BeginInvokeOnMainThread(() => HideLoadingRoadToPickup());

            if (!IsClicked)
            {
                IsClicked = true;
                // Empty string means every basic check passed; any other value is a result code,
                // handled by the branches below.
                err = GetMobileDetails.BasicValidations("TRIPDETAILS", drivermobilenumber, true);
                if (string.IsNullOrEmpty(err))
                {
                    if (IsStartRideSLAEnable())
                    {
                        // The layout change is marshalled to the main thread because it updates
                        // views.
                        Device.BeginInvokeOnMainThread(() => IsStartLayoutEnabled());
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() => SyncGPSAPI());
                    }
                }
                else if (err == "108")
                {
                    await Navigation.PushAsync(new HomePage(err, null));
                }
                else if (err == "107")
                {
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                else if (err == "109")
                {
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
                else
                {
                    // Codes not handled above must parse as integers, since Convert.ToInt32 throws
                    // on non-numeric text.
                    await Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "TRIPDETAILS"), false));
                }
            }
        }

        #endregion

        #region Yes->Start Ride Functionalities Done Here

        private async void OnStartYesClick(object sender, EventArgs e)
        {
            Startpopup.IsVisible = false;
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = "Starting Trip...";
            // StartYesClicked runs off the UI thread; the indicator is hidden only after it
            // returns.
            await Task.Run((() =>
            {
                StartYesClicked(sender);
            }));

            ShowActivityInd.IsVisible = false;
        }
        #endregion

        #region Start Ride

        private void StartRide(object sender, EventArgs e)
        {
            ExecuteStartTrip();
        }
        #endregion
    }
}
