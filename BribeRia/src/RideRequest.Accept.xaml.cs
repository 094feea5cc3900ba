/*
 * Loads ride request details, routes the driver based on validation results, and accepts a trip.
 * Work runs through Task.Run, so UI changes made from it are posted with
 * Device.BeginInvokeOnMainThread. Accepting starts location updates, waits for a non-zero GPS fix
 * and logs the accept action. On the success code it restarts updates with different flags and
 * moves on. A session-expired code replaces the main page, and any other code stops updates and
 * shows the result description.
 */
using Newtonsoft.Json;
using BribeRia.HelperClasses;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;
using static BribeRia.HelperClasses.CommonUtility;

namespace BribeRia
{
    public partial class RideRequest : ContentPage
    {
        public async System.Threading.Tasks.Task ExecuteTaskOnAppearing()
        {

            // Content stays hidden until BindDetailsToPageOnAppearing, run off the UI thread,
            // returns.
            lblActivityText.Text = "Loading Trip...";
            ShowActivityInd.IsVisible = true;
            ParentStack.IsVisible = false;
            await Task.Run(() =>
            {
                BindDetailsToPageOnAppearing();
            });
            ParentStack.IsVisible = true;
            ShowActivityInd.IsVisible = false;
        }

        private async Task ExecuteAsyncBind()
        {
            try
            {
                // An empty error string means validation passed. The No_Temp_errorCode value leads
                // to the multi-mode prompt, and any other error goes to UpdateStateDriver.
                err = GetMobileDetails.BasicValidations("RIDEREQUEST", drivermobilenumber, true);
                if (string.IsNullOrEmpty(err))
                {
                    // Convert.ToInt32 rounds both sides to whole numbers, halves to even. With a
                    // RejectSLA of 5, 4.6 elapsed minutes becomes 5 and Bindradio runs, while 4.4
                    // becomes 4 and the ride is rejected.
                    if (Convert.ToInt32(diff.TotalMinutes) >= Convert.ToInt32(RejectSLA))
                    {
                        Bindradio();
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await ExecuteRejectRideInvoke();
                        });
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ShowMultipleModesforUsers();
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await UpdateStateDriver();
                    });
                }
            }
            catch (Exception ex)
            {
                // Logging runs on a background thread, and the popup is posted to the main thread
                // because this method may be running off it.
                await Task.Run(() => { helper.ExceptionLogService(ex); });
                Device.BeginInvokeOnMainThread(() => { PopupNavigation.PushAsync(new NormalOkAlert(ex.Message), true); });
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it or catch its exceptions. IsSubmitted is
        /// cleared only after the accept work completes.
        /// </summary>
        public async void AcceptTrip()
        {
            ShowActivityInd.IsVisible = true;
            Confirmation.IsVisible = false;
            showAcceptoverlay.IsVisible = false;
            lblActivityText.Text = "Accepting Trip...";
            // Task.Run unwraps the returned Task, so this waits for the whole accept flow,
            // including navigation, before hiding the indicator.
            await Task.Run(() => ExecuteAcceptTrip());
            ShowActivityInd.IsVisible = false;
            IsSubmitted = false;
        }

        public async Task ExecuteAcceptTrip()
        {
            bool isStarted = DependencyServicesHelper.StartLocationUpdates(drivermobilenumber, string.Empty, false, true);
            if (isStarted)
            {
                // Gives the location service two seconds to produce a fix. A null location, or one
                // at exactly 0,0, counts as no fix and the driver is asked to retry.
                await Task.Delay(2000);
                var currentLocation = DependencyServicesHelper.GetCurrentLocation();
                if (currentLocation == null || (currentLocation != null && currentLocation.Latitude == 0 && currentLocation.Longitude == 0))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        PopupNavigation.PushAsync(new NormalOkAlert("Enabling and Reading GPS location details, Kindly try after for few seconds."), true);
                    });
                    return;
                }
                // The returned code selects success, session expiry or a generic failure message.
                int result = AcceptRejectRideLogService(Constants.action_Trip_Accept, "0", "NA");
                if (result == Constants.response_success_code)
                {
                    // Location updates are started again with the two flags swapped from the first
                    // call.
                    DependencyServicesHelper.StartLocationUpdates(drivermobilenumber, string.Empty, true, false);
                    await NavigateToNextScreen(result);
                }
                else
                {
                    if (result == Constants.response_session_expired_code)
                    {
                        Device.BeginInvokeOnMainThread(() => { Xamarin.Forms.Application.Current.MainPage = new XamlFiles.MasterDriver(Constants.server_sessionExpiredCode, true, null); });
                    }
                    else
                    {
                        // Updates started for this accept attempt are stopped on failure.
                        DependencyServicesHelper.StopLocationUpdates(false, false, true);
                        Device.BeginInvokeOnMainThread(() => { PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, Constants.action_Trip_Accept, "RIDEREQUEST")), true); });
                    }
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Confirmation.IsVisible = false;
                    showAcceptoverlay.IsVisible = false;
                    PopupNavigation.PushAsync(new NormalOkAlert("Error in accessing your location,Kindly close the app and try again"), true);
                });
            }
        }

        public async Task NavigateToNextScreen(int responseCode)
        {
            try
            {
                // Exceptions thrown by MovetoNextScreen surface through this await and are logged
                // and shown below.
                await System.Threading.Tasks.Task.Run(() => { MovetoNextScreen(responseCode); });
            }
            catch (Exception ex)
            {
                await System.Threading.Tasks.Task.Run(() => { helper.ExceptionLogService(ex); });
                Device.BeginInvokeOnMainThread(() => { PopupNavigation.PushAsync(new NormalOkAlert(ex.Message), true); });
            }
        }
    }
}
