/*
 * Loads a driver's ride schedule for one date from a REST service and either lists the trips or
 * opens straight into a trip named by a notification. The constructor stores the mobile number and
 * optional trip number, limits the date picker and wires pull-to-refresh. The refresh command and
 * both load methods run BindDetailsToPage, which checks the device, fetches JSON and queues every
 * UI change onto the main thread. The two load methods also warn about low battery and may show a
 * one-time welcome popup. BindDetailsToPage sets the BindingContext that OnFrameClicked later
 * searches, so a card tap only resolves once a list has been bound. On disappearing the page
 * cancels _cts, clears its flags and unsubscribes from "CommonReceiver".
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using static BribeRia.HelperClasses.CommonUtility;
using BribeRia.ConfigurationClass;

namespace BribeRia.XamlFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RideSchedule : ContentPage, ICommonReceiver
    {
        /// <summary>
        /// Tap flag: MovetoNextScreen's failure paths, OnFrameClicked when no trip matches, and
        /// OnDisappearing all set it back to false.
        /// </summary>
        private bool frameclick = false;

        Command _refreshCommand;
        bool _isRefreshing;

        #region Refresh - Pulltorefresh
        public Command RefreshCommand => _refreshCommand;
        /// <summary>
        /// Raising the change lets the ListView binding set in the constructor show or hide its
        /// refresh spinner.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set { _isRefreshing = value; OnPropertyChanged(nameof(IsRefreshing)); }
        }
        #endregion
        string givenMobileNo = string.Empty;
        /// <summary>
        /// Set by the first back press and cleared 2000 ms later, so only a second press inside
        /// that window exits.
        /// </summary>
        public bool doubleBackToExitPressedOnce;
        HttpHelper helper = new HttpHelper();
        /// <summary>
        /// Cancelled in OnDisappearing, and only when it exists and has not already been cancelled.
        /// </summary>
        CancellationTokenSource _cts;
        #region Constructor
        /// <summary>
        /// When non-empty, BindDetailsToPage looks for this trip in the fetched list and may open
        /// it instead of binding the list.
        /// </summary>
        string notifiedTripNo = string.Empty;
        public RideSchedule(string mobilenumber, bool isRefresh, string tripnumber = null)
        {
            InitializeComponent();
            slheader.IsVisible = false;
            #region For Todays Date
            // Both limits are day offsets from the current time, so a MinAllowedDate of -1 and a
            // MaxAllowedDate of 7 would allow yesterday through a week ahead.
            RideDate.MinimumDate = DateTime.Now.AddDays(ConfigurationHelper.MinAllowedDate);
            RideDate.MaximumDate = DateTime.Now.AddDays(ConfigurationHelper.MaxAllowedDate);
            #endregion

            _refreshCommand = new Command(async () =>
            {

                IsRefreshing = true;
                // With ConfigureAwait(false) the rest of the lambda runs on a pool thread;
                // BindDetailsToPage queues its own UI work onto the main thread, so it can be
                // called from there.
                await Task.Delay(4).ConfigureAwait(false);
                BindDetailsToPage();
                IsRefreshing = false;
            });

            lstSheduled.IsPullToRefreshEnabled = true;
            lstSheduled.RefreshCommand = RefreshCommand;
            // The ListView's spinner follows this page's IsRefreshing, so setting it to false
            // after the load ends the pull-to-refresh animation.
            lstSheduled.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(IsRefreshing), source: this));
            givenMobileNo = mobilenumber;
            notifiedTripNo = tripnumber;
            frameclick = false;
        }

        #endregion

        #region Task
        private void BindDetailsToPageOnAppearing()
        {
            BindDetailsToPage();

            #region Checking Battery percentage and showing popups
            // The alert is raised only when the reported charge is below LowBatterySLA and the
            // phone is not charging; a charging phone at any level gets no alert.
            if (Convert.ToInt32(GetMobileDetails.GetBatteryStatus()) < ConfigurationHelper.LowBatterySLA && DependencyService.Get<IBattery>().Status != Interfaces.BatteryStatus.Charging)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Low on Battery !", string.Format("Your phone is low on battery with {0}% . kindly connect with the charger.", GetMobileDetails.GetBatteryStatus()), "Ok");
                });
            }
            #endregion

            #region Getting info from config file
            if (!string.IsNullOrEmpty(ConfigurationHelper.DisplayMessage))
            {
                string C_MSGVERSION = DependencyServicesHelper.GetFieldInMemory("MSG_VERSION");
                string NUM_MOBILE = DependencyServicesHelper.GetFieldInMemory("MOBILE_NUM");
                // && binds tighter than ||, so the popup shows when nothing is stored, when the
                // stored version is older and the number matches, or when the number differs. With
                // "1.0" stored, "1.1" configured and the same number, it shows; with "1.1" stored
                // it does not. A missing stored version counts as "1.0".
                if (string.IsNullOrEmpty(C_MSGVERSION) && string.IsNullOrEmpty(NUM_MOBILE)
                    ||
                    (Convert.ToDouble(!string.IsNullOrEmpty(C_MSGVERSION) ? C_MSGVERSION : "1.0") < Convert.ToDouble(ConfigurationHelper.message_version) && givenMobileNo == (!string.IsNullOrEmpty(NUM_MOBILE) ? NUM_MOBILE : string.Empty)) || givenMobileNo != (!string.IsNullOrEmpty(NUM_MOBILE) ? NUM_MOBILE : string.Empty))
                {
                    // Storing the version and number now keeps the popup from showing again until
                    // the configured version rises or another number opens the page.
                    DependencyServicesHelper.SetFieldInMemory("MSG_VERSION", ConfigurationHelper.message_version);
                    DependencyServicesHelper.SetFieldInMemory("MOBILE_NUM", givenMobileNo);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lblWelcomeMsg.Text = ConfigurationHelper.DisplayMessage;
                        WelcomePopup.IsVisible = true;
                    });
                }
            }
            #endregion
        }

        private async Task ExecuteCommandTaskBindDetailsToPage()
        {
            // The load runs off the UI thread, as on appearing; BindDetailsToPage marshals its
            // own UI work.
            await Task.Run(() => BindDetailsToPage());

            #region Checking Battery percentage and showing popups
            // This check runs only after the awaited load has finished, so any alert follows the
            // list refresh.
            if (Convert.ToInt32(GetMobileDetails.GetBatteryStatus()) < ConfigurationHelper.LowBatterySLA && DependencyService.Get<IBattery>().Status != Interfaces.BatteryStatus.Charging)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Low on Battery !", string.Format("Your phone is low on battery with {0}% . kindly connect with the charger.", GetMobileDetails.GetBatteryStatus()), "Ok");
                });
            }
            #endregion

            #region Getting info from config file
            if (!string.IsNullOrEmpty(ConfigurationHelper.DisplayMessage))
            {
                string C_MSGVERSION = DependencyServicesHelper.GetFieldInMemory("MSG_VERSION");
                string NUM_MOBILE = DependencyServicesHelper.GetFieldInMemory("MOBILE_NUM");
                if (string.IsNullOrEmpty(C_MSGVERSION) && string.IsNullOrEmpty(NUM_MOBILE)
                    ||
                    (Convert.ToDouble(!string.IsNullOrEmpty(C_MSGVERSION) ? C_MSGVERSION : "1.0") < Convert.ToDouble(ConfigurationHelper.message_version) && givenMobileNo == (!string.IsNullOrEmpty(NUM_MOBILE) ? NUM_MOBILE : string.Empty)) || givenMobileNo != (!string.IsNullOrEmpty(NUM_MOBILE) ? NUM_MOBILE : string.Empty))
                {
                    DependencyServicesHelper.SetFieldInMemory("MSG_VERSION", ConfigurationHelper.message_version);
                    DependencyServicesHelper.SetFieldInMemory("MOBILE_NUM", givenMobileNo);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lblWelcomeMsg.Text = ConfigurationHelper.DisplayMessage;
                        WelcomePopup.IsVisible = true;
                    });
                }
            }
            #endregion
        }
        #endregion

        #region Date Selected Event
        private async Task TripDate_Selected(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                // Logging is started on a pool thread and not awaited, so the error popup does not
                // wait for it.
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message));
                });
            }
        }
        #endregion

        #region Respective TripNumber on Click
        private async Task OnFrameClicked(object sender, EventArgs e)
        {
            try
            {
                var fieldList = new TripDetailsViewModel();
                var tappedLayout = new StackLayout();
                tappedLayout = (StackLayout)sender;

                // The trip number is read from the first Label three StackLayouts deep inside the
                // tapped card; a card laid out differently throws here and lands in the catch.
                string TripNumberSelected = ((Label)((StackLayout)((StackLayout)tappedLayout.Children[0]).Children[0]).Children[0]).Text;

                // The match is on the "Trip Number" entry of each trip's field list, searched in
                // the FullTrips last bound as BindingContext.
                fieldList = ((FullTrips)BindingContext).TripCollection.ToList().Find(x => x.Lstfieldclass.Exists(y => y.Label == "Trip Number" && y.Field == TripNumberSelected));

                if (fieldList != null)
                    await NavigateToNextScreen(fieldList);
                else
                    frameclick = false;
            }
            catch (Exception ex)
            {
                // Cast and index errors from reading the card, and a BindingContext that is not a
                // FullTrips, end here as a logged error and an alert showing the exception
                // message.
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message));
                });
            }
        }

        /// <summary>
        /// Runs the device checks with true as the third argument; only when they pass is the trip
        /// opened, on the main thread, through OnSelection.
        /// </summary>
        private void MovetoNextScreen(TripDetailsViewModel fieldList)
        {
            string err = GetMobileDetails.BasicValidations("RIDESCHEDULE", givenMobileNo, true);
            if (string.IsNullOrEmpty(err))
            {
                if (fieldList != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The trip opens on the page of its status.
                        OnSelection(this, new ItemTappedEventArgs(null, fieldList));
                    });
                }
                else
                {
                    frameclick = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DependencyServicesHelper.ShowMessage("Please contact Assigner for getting further details");
                    });
                }
                // The early return leaves ShowActivityInd as it is; only the failure branches
                // below reach the line that hides it.
                return;
            }
            else if (err == Constants.No_Temp_errorCode)
            {
                frameclick = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // A No_Temp_errorCode result replaces the whole main page with MasterDriver in
                    // session-expired mode.
                    Application.Current.MainPage = new MasterDriver(Constants.server_sessionExpiredCode, true);
                });
            }
            else if (err == Constants.No_GPS_errorCode)
            {
                frameclick = false;
                // For a GPS failure the flag is reset and the platform GPS check is started; no
                // message is queued from this method.
                DependencyServicesHelper.CallGetIsGPSEnabled();
            }
            else if (err == Constants.No_GPRS_errorCode)
            {
                frameclick = false;
            }
            else
            {
                frameclick = false;
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Any other code is parsed as an integer to look up its description, so err
                    // must be numeric here.
                    DependencyServicesHelper.ShowMessage(GetResultdescription(Convert.ToInt32(err), 0, Constants.Page_Progress_page));
                });

            }

            Device.BeginInvokeOnMainThread(() =>
            {
                ShowActivityInd.IsVisible = false;
            });
        }
        #endregion

        #region Bind Detials
        /// <summary>
        /// Validates the device, fetches the schedule for givenMobileNo and selectedDate, then on
        /// the main thread opens the notified trip or binds the list.
        /// </summary>
        private void BindDetailsToPage()
        {
            try
            {
                int notificationTripStatus = -1;
                TripDetailsViewModel notifiedTrip = null;
                FullTrips fulllist = new FullTrips();
                string url = string.Empty, result = string.Empty;
                string err = GetMobileDetails.BasicValidations("RIDESCHEDULE", givenMobileNo, false);
                if (string.IsNullOrEmpty(err))
                {
                    // The mobile number and the selected date form the last two path segments of
                    // the GetRideSchedule call.
                    string restService = "988-SP1/restservices/rest/GetRideSchedule/" + givenMobileNo + "/" + selectedDate;
                    // The helper reports success through its return value and hands back the body,
                    // or an error code, in result.
                    if (helper.GetJsonFromService(restService, out result))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // If the notified trip number appears more than once, the last match
                            // decides the status and the trip that is opened.
                            foreach (var item in JsonConvert.DeserializeObject<FullTrips>(result).TripCollection)
                            {
                                if (!string.IsNullOrEmpty(notifiedTripNo) && item.TripNumber == notifiedTripNo)
                                {
                                    notificationTripStatus = Convert.ToInt32(item.CurrentStatus);
                                    notifiedTrip = item;
                                }
                            }
                            // -1 means no notified trip was found in today's list, so the schedule
                            // list is bound. A notified trip opens on the page of its status (as a tapped
                            // card does) and skips the list binding.
                            switch (notificationTripStatus)
                            {
                                case 0:
                                case 1: //Handling Trip Page --> BATL/Confirmed
                                    OnSelection(this, new ItemTappedEventArgs(null, notifiedTrip));
                                    break;
                                case 3:
                                case 9:
                                case 11:
                                case 12:
                                case 4://Handling TripEscort Page --> JourneyStarted/Boarded
                                    OnSelection(this, new ItemTappedEventArgs(null, notifiedTrip));
                                    break;
                                default:
                                    // The body is deserialized a second time here, so the bound
                                    // list is a separate object graph from the one scanned above.
                                    fulllist = JsonConvert.DeserializeObject<FullTrips>(result);
                                    // Rows are shown through Update_Info (times, status text and colour).
                                    fulllist.TripCollection = new Collection<TripDetailsViewModel>(fulllist.TripCollection.Select(Update_Info).ToList());
                                    BindingContext = fulllist;
                                    lstSheduled.ItemsSource = fulllist.TripCollection;
                                    lblTotalRides.Text = Convert.ToString(fulllist.TripCollection.Count);
                                    // An empty result shows the no-rides panel instead of the
                                    // list.
                                    if (((Collection<TripDetailsViewModel>)lstSheduled.ItemsSource).ToList().Count > 0)
                                    {
                                        slRides.IsVisible = true;
                                        slNoRides.IsVisible = false;
                                    }
                                    else
                                        slNoRides.IsVisible = true;
                                    break;
                            }
                        });
                    }
                    else if (result == Constants.network_error)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // No other day's trips stay listed under the picked date.
                            lstSheduled.ItemsSource = null;
                            lblTotalRides.Text = "0";
                            slNoRides.IsVisible = true;
                        });
                    }
                    else if (result == "105")
                    {   /*For Server Errors*/
                    }
                    else if (result == Constants.server_sessionExpiredCode)
                    {
                        // An expired session replaces the main page with MasterDriver, as in
                        // MovetoNextScreen.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Application.Current.MainPage = new MasterDriver(Constants.server_sessionExpiredCode, true);
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lstSheduled.ItemsSource = null;
                            lblTotalRides.Text = "0";
                            slNoRides.IsVisible = true;
                        });
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    // A No_Temp_errorCode result from the checks shows the session-expired text in
                    // lblNetworkmsg.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lblNetworkmsg.Text = GetResultdescription(Constants.response_session_expired_code, 0, Constants.Page_Home_Page);
                    });
                }
                else if (err == Constants.No_GPRS_errorCode)
                {
                    // This toast is called directly on the current thread, unlike the other
                    // branches, which queue their work onto the main thread.
                    DependencyServicesHelper.ShowMessage("Your Network connection failed to connect");
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Any other check code is parsed as an integer and its description is
                        // written to lblNetworkmsg.
                        lblNetworkmsg.Text = GetResultdescription(Convert.ToInt32(err), 0, Constants.Page_Progress_page);
                    });
                }
            }
            catch (Exception ex)
            {
                // The catch covers only the work done in this method; exceptions thrown inside the
                // queued main-thread lambdas come up later on the main thread, outside this try.
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message));
                });
            }
        }
        #endregion

        #region Fuel consumption
        private void Info_Click(object sender, EventArgs e)
        {
            // Shows the distance-not-computed description as a popup whose only action is OK.
            this.Navigation.PushPopupAsync(new NormalOkAlert(GetResultdescription(Constants.response_distance_Not_Computed, 0, "PROGRESSPAGE")));
        }
        #endregion

        #region ETA Calculations
        /// <summary>
        /// Picks rideStartTime as the base when present, else associateTime, and returns the base
        /// plus eta_Mins as a 12-hour "hh:mm tt" string. An empty associateTime or eta_Mins gives
        /// "--" even when rideStartTime is set.
        /// </summary>
        private string Get_ETA_EndTime(string associateTime, string rideStartTime, string eta_Mins)
        {
            try
            {
                if (!string.IsNullOrEmpty(associateTime) && !string.IsNullOrEmpty(eta_Mins))
                {
                    DateTime EndTime;
                    if (!string.IsNullOrEmpty(rideStartTime))
                    {
                        EndTime = Convert.ToDateTime(rideStartTime);
                        // eta_Mins is added as seconds: a base of 10:00 AM and "1800" gives "10:30
                        // AM".
                        EndTime = EndTime.AddSeconds(Convert.ToDouble(eta_Mins));
                        return EndTime.ToString("hh:mm tt");
                    }
                    else
                    {
                        EndTime = Convert.ToDateTime(associateTime);
                        EndTime = EndTime.AddSeconds(Convert.ToDouble(eta_Mins));
                        return EndTime.ToString("hh:mm tt");
                    }
                }
                else return "--";
            }
            catch
            {
                // Unparseable times or a non-numeric eta_Mins give "--" instead of an error.
                return "--";
            }
        }
        /// <summary>
        /// Formats d2 minus d1 as hours and minutes, dropping seconds. When d2 is earlier, the span
        /// is negative: 10:00 to 09:30 has Days 0 and Hours 0, so it returns the minutes part, -30.
        /// </summary>
        private string Calculate_EndTime(string d1, string d2)
        {
            try
            {
                var ts = Convert.ToDateTime(d2) - Convert.ToDateTime(d1);
                // For spans of a day or more, TotalHours is used so the days are folded into the
                // hours, its whole hours only: 26.5 hours shows as "26 hr" and the minutes part 30.
                if (ts.Days > 0)
                {
                    if ((int)ts.TotalHours < 1)
                        return ts.Minutes + " min" + Append_S(ts.Minutes);
                    else
                        return (int)ts.TotalHours + " hr" + Append_S((int)ts.TotalHours) + " " + ts.Minutes + " min" + Append_S(ts.Minutes);
                }
                else
                {
                    // Under one hour only minutes are shown, so a 45-minute span gives "45 min"
                    // plus the Append_S suffix.
                    if (ts.Hours < 1)
                        return ts.Minutes + " min" + Append_S(ts.Minutes);
                    else
                        return ts.Hours + " hr" + Append_S(ts.Hours) + " " + ts.Minutes + " min" + Append_S(ts.Minutes);
                }
            }
            catch
            {
                // Unparseable dates fall back to "0 min".
                return "0 min";
            }
        }
        #endregion

        #region Sending Notification
        private async Task ShowInProgressTrips(string tripNumber)
        {
            // An in-progress trip is reopened once the redirect timer runs out, unless the driver
            // opens a trip first.
            DependencyServicesHelper.ShowMessage(Constants.GetNotifyToaster(Constants.action_Trip_Start));
            await StartTimer(tripNumber);
        }
        #endregion

        #region Hardcoded for testing
        /// <summary>
        /// Builds ten sample trips numbered 1000000 to 1000009, with escort set on even indexes.
        /// Statuses 0, 1, 3 and 4 go to the first four trips and 9 to the rest, so both opening
        /// groups in BindDetailsToPage's switch are represented.
        /// </summary>
        private static FullTrips hardcoded()
        {
            var fullList = new FullTrips();
            var Trips = new Collection<TripDetailsViewModel>();
            for (int i = 0; i < 10; i++)
            {
                var calllList = new TripDetailsViewModel();
                calllList.TripNumber = (i + 1000000).ToString();
                calllList.IsEscort = i % 2 == 0 ? "true" : "false";
                calllList.PickDropType = "DROP";
                calllList.AssociatesCount = 4;
                calllList.TripStartTime = "12.23";
                calllList.TripEndTime = "06.06";
                calllList.TripSource = "Testing Testing Testing Testing Testing Testing ";
                calllList.TripDestination = "Testing  Testing Testing Testing TestingTesting Testing Testing";
                if (i == 0)
                    calllList.CurrentStatus = 0;
                else if (i == 1)
                    calllList.CurrentStatus = 1;
                else if (i == 2)
                    calllList.CurrentStatus = 3;
                else if (i == 3)
                    calllList.CurrentStatus = 4;
                else
                    calllList.CurrentStatus = 9;
                Trips.Add(calllList);
            }
            fullList.TripCollection = Trips;
            return fullList;
        }
        #endregion

        /// <summary>
        /// Returning true in both branches stops the platform from handling the back press itself;
        /// the app is closed only through CloseApplication.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (doubleBackToExitPressedOnce)
            {
                base.OnBackButtonPressed();
                GetMobileDetails.CloseApplication();
                return true;
            }
            else
            {
                doubleBackToExitPressedOnce = true;
                DependencyServicesHelper.ShowMessage("Press back once again to exit");
                // The Android Handler posts the reset 2000 ms later on the thread that handled the
                // back press.
                new Handler().PostDelayed(() => doubleBackToExitPressedOnce = false, 2000);
                return true;
            }
        }

        #region Unsubscribing messages
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Any exception from cancelling is swallowed, so the cleanup below always runs.
            try
            {
                if (_cts != null)
                {
                    if (!_cts.IsCancellationRequested)
                    {
                        _cts.Cancel();
                    }
                }
            }
            catch
            {
            }
            ShowActivityInd.IsVisible = false;
            frameclick = false;
            // The unsubscribe must match the ICommonReceiver sender type, int argument and
            // "CommonReceiver" message name, or the page stays subscribed.
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "CommonReceiver");
        }
        #endregion
    }
}
