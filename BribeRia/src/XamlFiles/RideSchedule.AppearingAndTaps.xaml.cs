/*
 * Shows the ride schedule page and handles its refresh, date change and trip taps. When the page
 * appears it subscribes to "CommonReceiver" messages, which show or hide a network or location
 * banner, then shows a loader, resets the selected date to today and binds rides on a background
 * task. Pull-to-refresh and date selection rebind the same way, with selectedDate set first. A tap
 * on a schedule frame is guarded by frameclick and IsRefreshing, so only one navigation runs at a
 * time. Update_Info turns a raw trip into a display copy with formatted times, distance, a status
 * label and a color.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using BribeRia.ModelClasses;
using BribeRia.HelperClasses;
using Rg.Plugins.Popup.Services;
using System.Globalization;
using BribeRia.Interfaces;
using BribeRia.PopupClasses;
using System.Diagnostics;
using Rg.Plugins.Popup.Pages;
using Newtonsoft.Json;

namespace BribeRia.XamlFiles
{
    public partial class RideSchedule : ContentPage, ICommonReceiver
    {
        #region Property or Global Declarations

        /// <summary>
        /// Static, so it is shared by every instance of the page. It is set once when the type
        /// loads, then reset to today on each appearing and replaced by the picker's date in
        /// Date_Clicked, always in "yyyy-MM-dd" form.
        /// </summary>
        public static string selectedDate = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// Cleared on each appearing and set to true when the date changes or a trip is tapped.
        /// </summary>
        private static bool isNavigated = false;

        #endregion


        #region On Appearing

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //need to be added for network error
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "CommonReceiver", (s, args) =>
            {

                // Network-disabled and location-off messages show the banner with their own text,
                // and network-enabled hides it. Screen-enabled and screen-disabled messages leave
                // the banner as it is, and any other value hides it.
                if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Network_Disabled))
                {
                    slNetworkError.IsVisible = true;
                    lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";

                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_NetWork_Enabled))
                {
                    Debug.WriteLine("Network Enabled");

                    slNetworkError.IsVisible = false;

                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Fused_Disabled))
                {
                    slNetworkError.IsVisible = true;
                    lblNetworkmsg.Text = "Location Services is turned off. Please turn on";

                }
                else if (args != Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled) && args != Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                {

                    slNetworkError.IsVisible = false;
                }
            });

            //need to be added for network error
            slNetworkError.IsVisible = Network.Instance.IsNetworkError;
            // The text is always reset to the network message, even though the banner is shown
            // only when IsNetworkError is true.
            lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";

            Title = "Ride Schedule";

            //For this page we no need to display the welcome label
            slheader.IsVisible = false;

            //This method do the functionality like 
            //1) Initialy fetch the rides .
            //2) Store the rides details in local database .
            //3) assign to the list .
            //4) Bind Normal and Error screen
            await ExecuteTaskOnAppearing();
        }

        //Do not use async void and this is not good approach to use await or Thread.Sleep() method in Oninit() .
        private async Task ExecuteTaskOnAppearing()
        {
            try
            {
                //This is loader which shows when page got appeared or pull to refresh triggered
                slRides.IsVisible = false;
                ShowActivityInd.IsVisible = true;
                lblActivityText.Text = "Fetching Rides..";
                isNavigated = false;
                // Formatting today and parsing it back with the same pattern drops the time of
                // day, so the picker receives a date at midnight.
                selectedDate = DateTime.Now.ToString("yyyy-MM-dd");
                RideDate.Date = DateTime.ParseExact(selectedDate, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // Binding runs on the thread pool, so the loader stays visible until it finishes.
                await Task.Run(() => BindDetailsToPageOnAppearing());

                slRides.IsVisible = true;
                ShowActivityInd.IsVisible = false;
            }
            catch(Exception ex)
            {
                // The error is logged off the UI thread, and the alert popup is pushed on the main
                // thread.
                await Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false), true);
                });
            }
           
        }

        #endregion

        #region Content Page Method

        private async Task lstSheduled_Refreshing(object sender, EventArgs e)
        {
           
            // Both flags are raised so that OnScheduleTapped ignores taps while the list reloads.
            lstSheduled.IsRefreshing = true;
            this.IsRefreshing = true;
            lblLoadingText.Text = "Refreshing...";
            await Task.Run(() =>
            {
                BindDetailsToPage();
            });
            this.IsRefreshing = false;
            lstSheduled.IsRefreshing = false;
        }

        private async Task Date_Clicked(object sender, EventArgs e)
        {
            ShowActivityInd.IsVisible = true;
            isNavigated = true;
            // The picked date is stored in the same pattern that ExecuteTaskOnAppearing uses.
            selectedDate = RideDate.Date.ToString("yyyy-MM-dd");
            await Task.Run(() => BindDetailsToPage());
            ShowActivityInd.IsVisible = false;
        }

        private async void OnScheduleTapped(object sender, EventArgs e)
        {
            try
            {
                // frameclick blocks re-entry, so a second tap is ignored until
                // NavigateToNextScreen returns and the flag is cleared.
                if (frameclick == false && !IsRefreshing)
                {
                    ShowActivityInd.IsVisible = true;
                    TripDetailsViewModel fieldList = new TripDetailsViewModel();
                    isNavigated = true;
                    frameclick = true;
                    // "as" yields null when the frame's BindingContext is not a
                    // TripDetailsViewModel.
                    fieldList = ((Frame)sender).BindingContext as TripDetailsViewModel;

                    await NavigateToNextScreen(fieldList);
                    frameclick = false;
                }
            }
            catch (Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    ShowActivityInd.IsVisible = true;
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false), true);
                });
            }
        }

        private async Task NavigateToNextScreen(TripDetailsViewModel fieldList)
        {
            try
            {
                
                lblActivityText.Text = "Loading Trip...";

                await Task.Run(()=>MovetoNextScreen(fieldList));
            }
            catch (Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false), true);
                });
            }
        }

        private TripDetailsViewModel Update_Info(TripDetailsViewModel item)
        {
            TripDetailsViewModel lists = new TripDetailsViewModel();
            lists.TripNumber = item.TripNumber;
            lists.IsEscort = item.IsEscort;
            // The ToLower comparison ignores case. For example, AssociatesCount 3 with type "Drop"
            // gives "3 Drop point" followed by whatever Append_S returns for 3; any other type
            // reads "Pick-up point".
            lists.PickDropDesc = item.PickDropType.ToLower() == "drop" ? item.AssociatesCount + " Drop point" + CommonUtility.Append_S(item.AssociatesCount) : item.AssociatesCount + " Pick-up point" + CommonUtility.Append_S(item.AssociatesCount);
            lists.PickDropType = item.PickDropType;
            // RideStartTime is used when present; otherwise both branches fall back to
            // AssociateTime. Times use a 12-hour format, so 14:05 becomes "02:05 PM".
            lists.TripStartTime = !(string.IsNullOrEmpty(item.RideStartTime)) ? Convert.ToDateTime(item.RideStartTime).ToString("hh:mm tt") : item.PickDropType.ToLower() == "drop" ? Convert.ToDateTime(item.AssociateTime).ToString("hh:mm tt") : Convert.ToDateTime(item.AssociateTime).ToString("hh:mm tt");
            // RideEndTime is used when present. Otherwise a pickup ends at ShiftTime, and any
            // other type gets its end time from Get_ETA_EndTime using the ETA minutes.
            lists.TripEndTime = !(string.IsNullOrEmpty(item.RideEndTime)) ? Convert.ToDateTime(item.RideEndTime).ToString("hh:mm tt") : item.PickDropType.ToLower() == "pickup" ? Convert.ToDateTime(item.ShiftTime).ToString("hh:mm tt") : Get_ETA_EndTime(item.AssociateTime, item.RideStartTime, item.EtaDurationInMinutes);

            // Only statuses 4, 9 and 12 (Completed, Aborted, Cancelled) show "distance |
            // duration"; all others show an empty string. A distance whose integer value is 0 is
            // shown only after the GPS calculation is done; before that the text starts with " |
            // ".
            lists.TripDist = item.CurrentStatus == 4 || item.CurrentStatus == 9 || item.CurrentStatus == 12 ? (Convert.ToInt32(item.TripDist) == 0 ? item.IsGPSBasedCalculationDone ? CommonUtility.Calculate_Distance(item.TripDist) : string.Empty : CommonUtility.Calculate_Distance(item.TripDist)) + " | " + Calculate_EndTime(item.RideStartTime, item.RideEndTime) : "";
            // The info flag is raised only for those same finished statuses while the GPS
            // calculation is still pending.
            lists.IsInfoRequired = !item.IsGPSBasedCalculationDone && (item.CurrentStatus == 4 || item.CurrentStatus == 9 || item.CurrentStatus == 12) ? true : false;
            lists.TripSource = CommonUtility.Trim_Text(item.TripSource);
            // A destination of "--" is shown as "NA".
            lists.TripDestination = item.TripDestination == "--" ? "NA" : CommonUtility.Trim_Text(item.TripDestination);
            // Statuses 3 and 11 both read "In Progress", and any unlisted status falls back to
            // "Scheduled".
            lists.ScheduleType = item.CurrentStatus == 9 ? "Aborted" : item.CurrentStatus == 0 ? "Scheduled" : item.CurrentStatus == 1 ? "Accepted" : item.CurrentStatus == 3 || item.CurrentStatus == 11 ? "In Progress" : item.CurrentStatus == 4 ? "Completed" : item.CurrentStatus == 12? "Cancelled" : "Scheduled";
            // The colors follow the same status order as the labels above, so an unlisted status
            // also gets the Scheduled color.
            lists.ScheduleTypeColor = item.CurrentStatus == 9 ? "#f4633a" : item.CurrentStatus == 0 ? "#C800A1" : item.CurrentStatus == 1 ? "#00B140" : item.CurrentStatus == 3 || item.CurrentStatus == 11 ? "#ff8f1c" : item.CurrentStatus == 4 ? "#0033a0" : item.CurrentStatus == 12 ? "#4b4d4d" : "#C800A1";
            lists.CurrentStatus = item.CurrentStatus;
            return lists;
        }

        private bool CheckTripNoAvial(TripDetailsViewModel item)
        {
            // This is true when the trip matches notifiedTripNo.
            return item.TripNumber == notifiedTripNo;
        }
        #endregion
    }
}
