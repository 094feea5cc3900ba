/*
 * Loads a driver's scheduled trips, turns each one into a list row with a status label, colour,
 * times and distance, and opens a detail, progress or request page depending on the trip's status.
 * SyncTrips fetches the schedule through helper when the network is up. It then works on the main
 * thread, filling lstSheduled or showing the empty-state panels, and acts on a trip number that
 * came from a notification. StartTimer waits a configured delay and then pushes the progress page,
 * unless isNavigated has been set in the meantime. SyncTrips sets isNavigated when the notified
 * trip is found, which stops that delayed redirect. Tapping a row routes by the row's
 * CurrentStatus.
 */
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BribeRia.HelperClasses.Constants;

namespace BribeRia.XamlFiles
{
	public partial class RideSchedule : ContentPage, ICommonReceiver
	{
        #region Class Methods
        /// <summary>
        /// Each call stores a new CancellationTokenSource in _cts before waiting
        /// ConfigurationHelper.RedirectTimer. Cancelling that source makes Task.Delay throw
        /// TaskCanceledException, which the empty catch absorbs, so a cancelled timer ends without
        /// navigating.
        /// </summary>
        private async Task StartTimer(string tripNumber)
        {
            try
            {
                _cts = new CancellationTokenSource();
                await Task.Delay(ConfigurationHelper.RedirectTimer, _cts.Token);

                // isNavigated is read after the delay, not before, so a navigation decided while
                // waiting (for example SyncTrips finding a notified trip) suppresses this push.
                if (!isNavigated)
                {
                    await Navigation.PushAsync(new ProgressPage(tripNumber, givenMobileNo, true, true));
                }
            }
            catch (TaskCanceledException)
            {
            }
        }

        /// <summary>
        /// The handler is async void, as event handlers must be, so the load event does not wait
        /// for ExecuteCommandTaskBindDetailsToPage to finish.
        /// </summary>
        private async void ContentPageMapRoute_Loaded(object sender, EventArgs e)
        {
            await ExecuteCommandTaskBindDetailsToPage();
        }

        protected void OnSelection(object sender, ItemTappedEventArgs e)
        {
            // Rows are the TripDetailsViewModel objects built in SyncTrips; the 'as' cast yields
            // null for any other item type.
            var fieldList = e.Item as TripDetailsViewModel;

            Device.BeginInvokeOnMainThread(async () =>
            {
                // Routing by status: 1 ("Accepted") opens TripDetails, and 3, 4, 9, 11 and 12 open
                // ProgressPage. Every other value, including 0 ("Scheduled"), opens RideRequest.
                if (fieldList.CurrentStatus == 1)
                {
                    await Navigation.PushAsync(new TripDetails(givenMobileNo, fieldList.PickDropType, string.Empty, null, fieldList.TripNumber, string.Empty, string.Empty, true), true);
                }
                else if (fieldList.CurrentStatus == 3 || fieldList.CurrentStatus == 4 || fieldList.CurrentStatus == 9 || fieldList.CurrentStatus == 11 || fieldList.CurrentStatus == 12)
                {
                    await Navigation.PushAsync(new ProgressPage(fieldList.TripNumber, givenMobileNo, true, true), true);
                }
                else
                {
                    await Navigation.PushAsync(new RideRequest(fieldList.TripNumber, givenMobileNo), true);
                }
            });
        }
        #endregion
        #region Event Declarations
        /// <summary>
        /// With no network error it requests the schedule for givenMobileNo; otherwise it only
        /// shows the network banner.
        /// </summary>
        public async Task SyncTrips(INavigation navigation)
        {
            if (!Network.Instance.IsNetworkError)
            {
                var result = await helper.GetSchedules(givenMobileNo, false);
                FullTrips fulllist = null;
                int notificationTripStatus = 0;

                // The text is upper-cased before the check, so "fail" in any letter case, or a
                // null result, sends control to the error branch.
                if (result != null && !result.ToUpper().Contains("FAIL"))
                {
                    // Parsing and all UI updates run inside this main-thread action. fulllist and
                    // notificationTripStatus are locals that the lambda assigns and reads.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        fulllist = helper.GetAllTripsMappedToDriver(result);

                        Collection<TripDetailsViewModel> tripCollection = new Collection<TripDetailsViewModel>();

                        // For a null list the empty state is shown and the action returns. For a
                        // list with zero trips it carries on, and the scheduledTrips.Count == 0
                        // branch below reapplies the empty state.
                        if (fulllist == null || fulllist.TripCollection.Count == 0)
                        {
                            lblTotalRides.IsVisible = false;
                            slRides.IsVisible = true;
                            slNoRides.IsVisible = true;
                            slNoRidesLine1.IsVisible = true;
                            slNoRidesLine2.IsVisible = true;
                            slNoRidesLine1.HorizontalOptions = LayoutOptions.Center;
                            slNoRidesLine2.HorizontalOptions = LayoutOptions.Center;
                            lstSheduled.ItemsSource = null;

                            if (fulllist == null)
                            {
                                return;
                            }
                        }

                        lblTotalRides.IsVisible = true;
                        tripCollection = fulllist.TripCollection;

                        // Start time is RideStartTime if set, else AssociateTime. End time is
                        // RideEndTime if set, else ShiftTime for "pickup", else Get_ETA_EndTime.
                        // Distance text appears only for statuses 4, 9 and 12; it is empty when
                        // TripDist is 0 and GPS calculation is not done. Status labels are 9
                        // Aborted, 0 Scheduled, 1 Accepted, 3/11 In Progress, 4 Completed and 12
                        // Cancelled, with any other value shown as Scheduled. Boolean sort keys
                        // place false before true, giving In Progress, Accepted, Scheduled,
                        // Completed, Aborted, Cancelled.
                        var scheduledTrips = tripCollection.Select(a => new TripDetailsViewModel
                        {
                            TripNumber = a.TripNumber,
                            IsEscort = a.IsEscort,
                            PickDropDesc = a.PickDropType.ToLower() == "drop" ? a.AssociatesCount + " Drop point" + CommonUtility.Append_S(a.AssociatesCount) : a.AssociatesCount + " Pick-up point" + CommonUtility.Append_S(a.AssociatesCount),
                            PickDropType = a.PickDropType,
                            TripStartTime = !string.IsNullOrEmpty(a.RideStartTime) ? Convert.ToDateTime(a.RideStartTime).ToString("hh:mm tt") : a.PickDropType.ToLower() == "drop" ? Convert.ToDateTime(a.AssociateTime).ToString("hh:mm tt") : Convert.ToDateTime(a.AssociateTime).ToString("hh:mm tt"),
                            TripEndTime = !string.IsNullOrEmpty(a.RideEndTime) ? Convert.ToDateTime(a.RideEndTime).ToString("hh:mm tt") : a.PickDropType.ToLower() == "pickup" ? Convert.ToDateTime(a.ShiftTime).ToString("hh:mm tt") : Get_ETA_EndTime(a.AssociateTime, a.RideStartTime, a.EtaDurationInMinutes),
                            TripDist = (a.CurrentStatus == 4 || a.CurrentStatus == 9 || a.CurrentStatus == 12) ? (Convert.ToInt32(a.TripDist) == 0 ? (a.IsGPSBasedCalculationDone) ? CommonUtility.Calculate_Distance(a.TripDist) : string.Empty : CommonUtility.Calculate_Distance(a.TripDist)) + " | " +
                                        Calculate_EndTime(a.RideStartTime, a.RideEndTime) : "",
                            IsInfoRequired = (!a.IsGPSBasedCalculationDone && (a.CurrentStatus == 4 || a.CurrentStatus == 9 || a.CurrentStatus == 12)) ? true : false,
                            TripSource = CommonUtility.Trim_Text(a.TripSource),
                            TripDestination = a.TripDestination == "--" ? "NA" : CommonUtility.Trim_Text(a.TripDestination),
                            ScheduleType = a.CurrentStatus == 9 ? "Aborted" : a.CurrentStatus == 0 ? "Scheduled" : a.CurrentStatus == 1 ? "Accepted" : (a.CurrentStatus == 3 || a.CurrentStatus == 11) ? "In Progress" : a.CurrentStatus == 4 ? "Completed" : a.CurrentStatus == 12 ? "Cancelled" : "Scheduled",
                            ScheduleTypeColor = a.CurrentStatus == 9 ? "#f4633a" : a.CurrentStatus == 0 ? "#C800A1" : a.CurrentStatus == 1 ? "#00B140" : (a.CurrentStatus == 3 || a.CurrentStatus == 11) ? "#ff8f1c" : a.CurrentStatus == 4 ? "#0033a0" : a.CurrentStatus == 12 ? "#4b4d4d" : "#C800A1",
                            CurrentStatus = a.CurrentStatus
                        }).OrderBy(a => a.ScheduleType == "Cancelled").ThenBy(a => a.ScheduleType == "Aborted")
                        .ThenBy(a => a.ScheduleType == "Completed").ThenBy(a => a.ScheduleType == "Scheduled")
                        .ThenBy(a => a.ScheduleType == "Accepted").ThenBy(a => a.ScheduleType == "In Progress").ToList();

                        if (scheduledTrips.Count == 0)
                        {
                            lblTotalRides.IsVisible = false;
                            slNoRides.IsVisible = true;
                            slNoRidesLine1.IsVisible = true;
                            slNoRidesLine2.IsVisible = true;
                            lstSheduled.ItemsSource = null;
                        }
                        else
                        {
                            slRides.IsVisible = true;
                            slNoRides.IsVisible = false;
                            lblTotalRides.IsVisible = true;
                            // Select keeps every trip, so this count equals the row count. A count
                            // of 1 gives "01 Ride", 7 gives "07 Rides" and 12 gives "12 Rides".
                            lblTotalRides.Text = tripCollection.Count == 1 ? "01 Ride" : tripCollection.Count < 10 ? "0" + tripCollection.Count + " Rides" : tripCollection.Count + " Rides";
                            lstSheduled.ItemsSource = scheduledTrips;
                            // After the sort the first row is an In Progress trip whenever one
                            // exists.
                            lstSheduled.ScrollTo(scheduledTrips.FirstOrDefault(), ScrollToPosition.Start, true);
                            // The list is sized to 75% of screen height; for example, a height of
                            // 800 gives 600.
                            lstSheduled.HeightRequest = Convert.ToInt32(App.ScreenSize.Height * 0.75);

                            // Only the first In Progress trip is passed on. The call is queued as
                            // a separate main-thread action, so it runs after this one completes.
                            if (scheduledTrips.Count(a => a.ScheduleType == "In Progress") > 0)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await ShowInProgressTrips(scheduledTrips.FirstOrDefault(a => a.ScheduleType == "In Progress").TripNumber);
                                });
                            }

                            #region Triggered from Notification 

                            // When the notified trip is in the list, its status is kept and
                            // isNavigated is set, which blocks StartTimer's redirect. When it is
                            // not found, notificationTripStatus stays 0.
                            if (!string.IsNullOrEmpty(notifiedTripNo))
                            {
                                try
                                {
                                    TripDetailsViewModel getFilteredTripInfo = scheduledTrips.FirstOrDefault(a => a.TripNumber == notifiedTripNo);

                                    if (getFilteredTripInfo != null)
                                    {
                                        notificationTripStatus = getFilteredTripInfo.CurrentStatus;
                                        isNavigated = true;
                                    }
                                }
                                catch { }
                            }
                        }

                        // This runs even when the trip was not found or the list was empty; in
                        // that case the status is still 0 and RideRequest is pushed. Status 2 and
                        // unlisted statuses only show the toast. The PushAsync calls are not
                        // awaited.
                        if (!string.IsNullOrEmpty(notifiedTripNo))
                        {
                            switch (notificationTripStatus)
                            {
                                case 0:
                                    Navigation.PushAsync(new RideRequest(notifiedTripNo, givenMobileNo));
                                    DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(notificationTripStatus));
                                    break;
                                case 1:
                                    Navigation.PushAsync(new TripDetails(givenMobileNo, string.Empty, string.Empty, null, notifiedTripNo, string.Empty, string.Empty, true));
                                    DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(notificationTripStatus));
                                    break;
                                case 2: 
                                    DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(notificationTripStatus));
                                    break;
                                case 3:
                                case 4:
                                case 5:
                                case 6:
                                case 7:
                                case 9:
                                case 12:
                                    Navigation.PushAsync(new ProgressPage(notifiedTripNo, givenMobileNo, true, true));
                                    DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(notificationTripStatus));
                                    break;
                                default:
                                    DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(notificationTripStatus));
                                    break;
                            }
                        }
                        #endregion Triggered from Notification 

                        // Clearing notifiedTripNo keeps later syncs from repeating the
                        // notification navigation. The ScreenReceiver message then carries
                        // Is_Screen_Enabled as an int.
                        if (!string.IsNullOrEmpty(notifiedTripNo))
                        {
                            try
                            {
                                notifiedTripNo = string.Empty;
                                MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(TypeofReceiver.Is_Screen_Enabled));
                            }
                            catch { }
                        }
                    });
                }
                else
                {
                    // The popup is pushed on the main thread because this code may be running off
                    // it after the awaited request.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // In this branch the error code after "FAIL " is converted to an integer
                        // to look up its error description.
                        PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(result.Replace("FAIL ", string.Empty)), 0, "PROGRESSPAGE"), false));
                    });
                }

            }
            else
            {
                // With no connection the sync is skipped and the network banner is shown.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The banner text comes from Constants.msg_enable_GPRS, and the trip list is
                    // left unchanged.
                    slNetworkError.IsVisible = true;
                    lblNetworkmsg.Text = Constants.msg_enable_GPRS;
                });
            }
        }
        #endregion
    }
}
