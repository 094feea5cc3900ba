/*
 * Shows an accepted trip and lets the driver start it. Each time the page appears, and on
 * pull-to-refresh, a worker thread fetches the trip with GetRideDetails into PageData, works out
 * per-associate navigation fields and, when the start SLA is on, starts a countdown into tempent.
 * A start tap runs ExecuteStartTrip, then StartRideProcess (device checks and start-window check),
 * then IsStartLayoutEnabled, which shows the start panel, optionally after a location check. Yes
 * on that panel runs StartYesClicked on a worker thread, which posts TripAction and opens
 * ProgressPage on success. These steps share PageData, IsPickType, IsRange, the recorded start
 * point, the IsClicked tap guard and the ReadyTrip countdown, so nothing can start until PageData
 * is loaded.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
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
using Rg.Plugins.Popup.Services;

namespace BribeRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripDetails : ContentPage, INotifyPropertyChanged
    {
        #region Refresh

        /// <summary>
        /// Pull-to-refresh handler; it reloads through the same method OnAppearing uses, so
        /// PageData, the associates list and the countdown are all rebuilt.
        /// </summary>
        private async void RefreshRequested(object sender, EventArgs e)
        {
            lvAssociates.IsRefreshing = true;
            // The header keeps this text until the load replaces it with the trip's source and
            // destination.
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

        /// <summary>
        /// Runs every time the page becomes visible, including on return from a page pushed over
        /// it, so the trip is fetched again each time.
        /// </summary>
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
        /// <summary>
        /// Called on the main thread from StartRideProcess only after the device checks and the
        /// start-window check have passed.
        /// </summary>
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
                // IsRange is also sent with the start action, so a start made without location
                // validation is reported as in range.
                IsRange = true;
            }
        }
        #endregion

        #region When Start Ride is clicked popup will open

        /// <summary>
        /// Reached from a start tap through ExecuteStartTrip once PageData is loaded; it runs the
        /// device checks and the start-window check, then either shows the start panel or explains
        /// why the trip cannot start.
        /// </summary>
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
                        // Past the window the start panel is never shown; ShowStartSLAExceeded
                        // releases the tap guard so the driver can tap again.
                        Device.BeginInvokeOnMainThread(() => ShowStartSLAExceeded());
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    // Only this code leaves the page for HomePage, which receives the code; the
                    // other codes keep the driver here.
                    await Navigation.PushAsync(new HomePage(err, null));
                }
                else if (err == Constants.No_GPS_errorCode)
                {
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                else if (err == Constants.No_GPRS_errorCode)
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

        /// <summary>
        /// Yes on the start panel; hiding the panel first keeps its buttons from being tapped again
        /// while the start action runs.
        /// </summary>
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

        /// <summary>
        /// Start tap; the work is done in ExecuteStartTrip and StartRideProcess.
        /// </summary>
        private void StartRide(object sender, EventArgs e)
        {
            ExecuteStartTrip();
        }
        #endregion

        #region Page data
        /// <summary>
        /// Trip number used in the GetRideDetails URL, the TripAction post and the ProgressPage; it
        /// is set by the constructor.
        /// </summary>
        public string TripNo { get; set; } = string.Empty;
        public string RideType { get; set; } = string.Empty;
        public string DistanceText { get; set; } = string.Empty;
        public string StartTime { get; set; } = string.Empty;
        public string EndTime { get; set; } = string.Empty;
        public bool IsFromSchedule;
        /// <summary>
        /// Starts true and is recomputed from Summary.PickDropType on each load; it decides whether
        /// source or destination coordinates are used throughout.
        /// </summary>
        public bool IsPickType = true;
        /// <summary>
        /// Tap guard shared with the rescind handlers; it is cleared by No, by the no-GPS and
        /// out-of-range results, by ShowStartSLAExceeded and by each exit of StartYesClicked.
        /// </summary>
        bool IsClicked = false;
        /// <summary>
        /// Whether the driver was within range when the start was validated; it picks which
        /// controls the start panel shows, gates the recheck in StartYesClicked and is sent with
        /// the start action.
        /// </summary>
        bool IsRange = false;
        /// <summary>
        /// Empty when the basic checks passed, otherwise a result code held as text.
        /// </summary>
        public string err = string.Empty;
        public string drivermobilenumber = string.Empty;
        /// <summary>
        /// The start SLA formatted by FormatMinutes for the time-limit messages; empty until the
        /// trip loads.
        /// </summary>
        public string StartSLAtext = string.Empty;
        /// <summary>
        /// Trip loaded from GetRideDetails; null until then, and the start and navigate paths
        /// return early while it is null.
        /// </summary>
        public ViewData PageData;
        HttpHelper helper = new HttpHelper();
        /// <summary>
        /// Counts down the minutes left to start the trip into tempent; null while the start SLA
        /// is off.
        /// </summary>
        StartCountdown ReadyTrip;
        // The point the driver was found in range of when the start was validated, checked again
        // when START is confirmed.
        double startPointLat, startPointLng;
        string startPointName = string.Empty;

        /// <summary>
        /// Backing field; the setter raises PropertyChanged so the bound list redraws when
        /// PageData.Associates is assigned.
        /// </summary>
        private Collection<Associate> associateDetailsPresenter;
        public Collection<Associate> AssoicateDetailsPresenter
        {
            get { return associateDetailsPresenter; }
            set
            {
                associateDetailsPresenter = value;
                // No name is passed, so the caller's own name, AssoicateDetailsPresenter, is the
                // property reported as changed.
                OnPropertyChanged();
            }
        }
        #endregion

        #region Load
        /// <summary>
        /// Runs on a worker thread: GET GetRideDetails for the trip into PageData and the
        /// associates list; codes are handled as on the ride request.
        /// </summary>
        public void BindDetailsToPageOnAppearing()
        {
            // Any exception, such as a date or number that fails to parse, is logged and replaced
            // by a generic error popup.
            try
            {
                string resp = string.Empty;
                err = GetMobileDetails.BasicValidations(Constants.Page_Trip_Details, drivermobilenumber);
                if (string.IsNullOrEmpty(err))
                {
                    // On failure resp holds the result code as text, or is empty, which maps to
                    // the server error code below.
                    if (helper.GetJsonFromService("/988-SP1/restservices/rest/GetRideDetails/" + TripNo, out resp))
                    {
                        ViewData JsonObj = helper.GetTripDataFromService(resp);
                        // A trip without associates counts as not found, since later code reads
                        // Associates[0].
                        if (JsonObj == null || JsonObj.Associates == null || JsonObj.Associates.Count == 0)
                        {
                            ShowResultPopup(Constants.response_data_not_found);
                            return;
                        }
                        PageData = JsonObj;
                        RideType = PageData.Summary.PickDropType;
                        // Case-insensitive match against the pick-up marker; any other type is
                        // treated as a drop.
                        IsPickType = RideType.ToLower() == Constants.String_Trip_Pickup_Lowercase;
                        foreach (Associate associate in PageData.Associates)
                        {
                            // Pick-ups are met at their source, drops left at their destination.
                            associate.FinalDestination = IsPickType ? associate.Source : associate.Destination;
                            // Facility is the trip's other end: the summary destination for
                            // pick-ups and the summary source for drops.
                            associate.Facility = IsPickType ? PageData.Summary.Destination : PageData.Summary.Source;
                            associate.Navigate_Lat = IsPickType ? associate.SourceLat : associate.DestinationLat;
                            associate.Navigate_Long = IsPickType ? associate.SourceLng : associate.DestinationLng;
                            // The navigate option is offered only when both coordinate strings are
                            // present.
                            associate.IsNaviVisible = !string.IsNullOrEmpty(associate.Navigate_Lat) && !string.IsNullOrEmpty(associate.Navigate_Long);
                        }
                        // For example, an SLA of "90" becomes "1 Hrs 30 Mins ".
                        StartSLAtext = FormatMinutes(ConfigurationHelper.StartRide_SLA);
                        // The rest updates bound properties and views, so it is marshalled to the
                        // main thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // StartTime is rebuilt from the first associate's time, replacing the
                            // value the constructor stored.
                            StartTime = Convert.ToDateTime(PageData.Associates[0].AssociateTime).ToString(Constants.time_Format);
                            lblLoadingText.Text = string.Format("{0} | {1}", PageData.Summary.Source, PageData.Summary.Destination);
                            AssoicateDetailsPresenter = PageData.Associates;
                            if (ConfigurationHelper.IsStartSLAEnabled)
                            {
                                // A reload stops the previous countdown before creating a new one,
                                // so two loops do not keep writing to tempent.
                                if (ReadyTrip != null)
                                    ReadyTrip.Stop();
                                ReadyTrip = new StartCountdown(StartWindowClosesAt(), tempent);
                            }
                        });
                    }
                    else
                    {
                        // resp must be numeric text here; Convert.ToInt32 throws otherwise, and
                        // the catch below shows the generic error.
                        ShowResultPopup(Convert.ToInt32(string.IsNullOrEmpty(resp) ? Constants.server_errorCode : resp));
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    // Navigation is posted to the main thread because this method runs on a worker
                    // thread.
                    Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(new HomePage(err, null)));
                }
                else if (err == Constants.No_GPS_errorCode)
                {
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                else if (err == Constants.No_GPRS_errorCode)
                {
                    DependencyServicesHelper.ShowMessage(Constants.msg_failed_GPRS);
                }
                else
                {
                    ShowResultPopup(Convert.ToInt32(err));
                }
            }
            catch (Exception ex)
            {
                // Logging runs as its own task and is not awaited.
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(new NormalOkAlert(Constants.server_ExcepError, false)));
            }
        }

        /// <summary>
        /// 101 goes back to the login form; any other code shows its text.
        /// </summary>
        void ShowResultPopup(int code)
        {
            // Marshalled because the load and start methods that call this run on worker threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (code == Constants.response_session_expired_code)
                    Application.Current.MainPage = new MasterDriver(Constants.server_sessionExpiredCode, true);
                else
                    PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(code, Constants.action_Trip_Start, Constants.Page_Trip_Details), false));
            });
        }

        /// <summary>
        /// Minutes as the ride request shows its reject window: "45 Mins", "2 Hrs", "1 Hrs 30 Mins ".
        /// </summary>
        static string FormatMinutes(string minutes)
        {
            // A null or empty SLA gives empty text.
            if (string.IsNullOrEmpty(minutes))
                return string.Empty;
            // Fractions are dropped: "45.9" gives 45.
            int value = (int)double.Parse(minutes);
            if (value < Constants.Integer_Value_Sixty)
                return value + " Mins";
            if (value % Constants.Integer_Value_Sixty == 0)
                return (value / Constants.Integer_Value_Sixty) + " Hrs";
            // Reached only when value % 60 is above zero, so minutes are always added, with a
            // trailing space; 75 gives "1 Hrs 15 Mins ".
            return value / Constants.Integer_Value_Sixty + " Hrs " + (value % Constants.Integer_Value_Sixty > 0 ? value % Constants.Integer_Value_Sixty + " Mins " : "");
        }

        /// <summary>
        /// The trip's start (its date on the schedule at the first associate's time) plus the
        /// configured start SLA.
        /// </summary>
        DateTime StartWindowClosesAt()
        {
            // Only the hour and minute of the associate time are used.
            DateTime time = Convert.ToDateTime(PageData.Associates[0].AssociateTime);
            // That clock time is added to the day selected on the schedule; a selected day at
            // midnight plus 14:05 gives 14:05 on that day.
            DateTime start = Convert.ToDateTime(RideSchedule.selectedDate).AddHours(time.Hour).AddMinutes(time.Minute);
            // A 30-minute SLA moves that to 14:35; an empty SLA adds nothing.
            return start.AddMinutes(string.IsNullOrEmpty(ConfigurationHelper.StartRide_SLA) ? 0 : Convert.ToDouble(ConfigurationHelper.StartRide_SLA));
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the countdown when the page leaves view; the reload in OnAppearing starts a
            // new one.
            if (ReadyTrip != null)
                ReadyTrip.Stop();
        }
        #endregion

        #region Start
        private void ExecuteStartTrip()
        {
            // Nothing to start until the trip has loaded.
            if (PageData == null)
                return;
            StartRideProcess();
        }

        /// <summary>
        /// Hides the loading overlay before the start checks run.
        /// </summary>
        private void HideLoadingRoadToPickup()
        {
            ShowActivityInd.IsVisible = false;
        }

        /// <summary>
        /// True while the trip may still be started: always when the start SLA is off, else until
        /// the start time plus StartRide_SLA minutes.
        /// </summary>
        private bool IsStartRideSLAEnable()
        {
            // Without PageData there is no start time to compare, so the check passes.
            if (!ConfigurationHelper.IsStartSLAEnabled || PageData == null)
                return true;
            // The comparison is inclusive, so at exactly the closing time the trip may still
            // start.
            return DateTime.Now <= StartWindowClosesAt();
        }

        /// <summary>
        /// The start window has closed: the trip can no longer be started from the phone.
        /// </summary>
        private void ShowStartSLAExceeded()
        {
            IsClicked = false;
            // The message shows the SLA text and the first associate's time.
            PopupNavigation.PushAsync(new NormalOkAlert(string.Format(Constants.message_SLA_Start, StartSLAtext, Convert.ToDateTime(PageData.Associates[0].AssociateTime).ToString(Constants.time_Format)), false), true);
        }

        /// <summary>
        /// A pick-up trip starts at the facility or at the first pick-up point, a drop trip at the
        /// facility, each within the start radius; out of range the trip can't be started.
        /// </summary>
        private void ValidateStartLocationAndStartRide()
        {
            string facilityDistance, pickupDistance = string.Empty, latitude, longitude, message, latLngs = string.Empty;
            bool noGPSSignal;
            // The facility is the summary destination on a pick-up trip and the summary source on
            // a drop trip.
            double facilityLat = IsPickType ? PageData.Summary.DestinationLat : PageData.Summary.SourceLat;
            double facilityLng = IsPickType ? PageData.Summary.DestinationLng : PageData.Summary.SourceLng;
            // atFacility, the distance text and the current position come from this check; the
            // position later fills the coordinates line.
            bool atFacility = CommonUtility.ValidatepickupdropforStartEnd(facilityLat, facilityLng, true, out facilityDistance, out noGPSSignal, out latitude, out longitude);
            // Without a GPS fix the panel is not shown and the tap guard is released.
            if (noGPSSignal)
            {
                IsClicked = false;
                PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_No_GPS_SignalNow, 0, Constants.Page_Trip_Details), false));
                return;
            }
            // The facility is the default start point; it is replaced only when the driver is at
            // the pick-up point but not at the facility.
            startPointLat = facilityLat;
            startPointLng = facilityLng;
            startPointName = Constants.msg_Facility;
            if (IsPickType)
            {
                // Only the first associate's source counts as the pick-up point.
                double pickupLat = Convert.ToDouble(PageData.Associates[0].SourceLat);
                double pickupLng = Convert.ToDouble(PageData.Associates[0].SourceLng);
                bool atPickup = CommonUtility.ValidatepickupdropforStartEnd(pickupLat, pickupLng, true, out pickupDistance, out noGPSSignal, out latitude, out longitude);
                // Being at either point is enough to start a pick-up trip.
                IsRange = atFacility || atPickup;
                if (atFacility)
                {
                    // When in range of the facility, the message also gives the distance to the
                    // pick-up point.
                    message = string.Format(Constants.header_StartPickUpWithInRange, Constants.msg_Facility, pickupDistance, Constants.msg_PickUpPoint);
                }
                else if (atPickup)
                {
                    startPointLat = pickupLat;
                    startPointLng = pickupLng;
                    startPointName = Constants.msg_PickUpPoint;
                    message = string.Format(Constants.header_StartPickUpWithInRange, Constants.msg_PickUpPoint, facilityDistance, Constants.msg_Facility);
                }
                else
                {
                    // Out of range of both points, the message gives both distances and latLngs
                    // lists the current position and both targets.
                    message = string.Format(Constants.header_StartPickupWithOutRange, pickupDistance, Constants.msg_PickUpPoint, facilityDistance, Constants.msg_Facility);
                    latLngs = string.Format(Constants.header_PickawaybothLatLngs, Constants.header_TripNotStarted, latitude, longitude, pickupLat, pickupLng, facilityLat, facilityLng);
                }
            }
            else
            {
                IsRange = atFacility;
                message = atFacility ? string.Format(Constants.header_StartDropWithInRange, Constants.msg_Facility)
                    : string.Format(Constants.header_StartDropWithOutRange, facilityDistance, Constants.msg_Facility, Constants.msg_Facility);
                if (!atFacility)
                    latLngs = string.Format(Constants.header_DropLatLngs, Constants.header_TripNotStarted, latitude, longitude, facilityLat, facilityLng);
            }
            // Asterisks are stripped from the formatted text.
            message = message.Replace("*", string.Empty);

            // The panel shows in both cases; IsRange decides between the start controls and the
            // navigate and cannot-start controls.
            Startpopup.IsVisible = true;
            gotonavi.IsVisible = !IsRange;
            Start.IsVisible = IsRange;
            Start1.IsVisible = !IsRange;
            slStartRide.IsVisible = IsRange;
            slNoStartRide.IsVisible = !IsRange;
            lblTripCantStart.IsVisible = !IsRange;
            lblTripCantStart.Text = Constants.header_TripNotStarted;
            slLatLngs.IsVisible = !IsRange;
            lblLatLngs.Text = latLngs;
            if (IsRange)
                lblStartMsg.Text = message;
            else
            {
                lblNoStartMsg.Text = message;
                // Out of range the panel only informs, so the tap guard is released at once.
                IsClicked = false;
            }
        }

        private void OnStartNoClick(object sender, EventArgs e)
        {
            Startpopup.IsVisible = false;
            // Dismissing the panel releases the tap guard so the start can be tapped again.
            IsClicked = false;
        }

        /// <summary>
        /// Opens navigation to the first pick-up (pick-up trip) or the facility (drop trip).
        /// </summary>
        private void OnNavigateClick(object sender, EventArgs e)
        {
            // Before the load there are no coordinates to open.
            if (PageData == null)
                return;
            if (IsPickType)
                DependencyServicesHelper.LaunchNavigation(PageData.Associates[0].SourceLat, PageData.Associates[0].SourceLng);
            else
                DependencyServicesHelper.LaunchNavigation(Convert.ToString(PageData.Summary.SourceLat), Convert.ToString(PageData.Summary.SourceLng));
        }

        /// <summary>
        /// Runs on a worker thread: TripAction 3 from the current location; on success the trip's
        /// distance count and trip-mode tracking start and the progress page opens.
        /// </summary>
        private void StartYesClicked(object sender)
        {
            try
            {
                err = GetMobileDetails.BasicValidations(Constants.Page_Trip_Details, drivermobilenumber, true);
                // The device checks run again when the start is confirmed; any failure releases
                // the guard and ends the start.
                if (!string.IsNullOrEmpty(err))
                {
                    IsClicked = false;
                    if (err == Constants.No_GPS_errorCode)
                        DependencyServicesHelper.CallGetIsGPSEnabled();
                    else if (err == Constants.No_GPRS_errorCode)
                        DependencyServicesHelper.ShowMessage(Constants.msg_failed_GPRS);
                    else
                        ShowResultPopup(Convert.ToInt32(err));
                    return;
                }
                // Rechecks against the point recorded by ValidateStartLocationAndStartRide; only a
                // fix that is out of range blocks the start, while a missing fix does not.
                if (ConfigurationHelper.Is_Trip_Start_Validation_Enabled && IsRange)
                {
                    string distance, lat, lng;
                    bool noGPSSignal;
                    if (!CommonUtility.ValidatepickupdropforStartEnd(startPointLat, startPointLng, true, out distance, out noGPSSignal, out lat, out lng) && !noGPSSignal)
                    {
                        IsClicked = false;
                        Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(new NormalOkAlert(string.Format(Constants.header_StartWithOutRangeValidation, distance, startPointName).Replace("*", string.Empty), false)));
                        return;
                    }
                }
                Android.Locations.Location location = DependencyServicesHelper.GetCurrentLocation();
                // A reading of exactly 0,0 is treated as no location.
                if (location == null || (location.Latitude == 0 && location.Longitude == 0))
                {
                    IsClicked = false;
                    Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(new NormalOkAlert(Constants.err_Location_reading, false)));
                    return;
                }
                double duration = 0, distanceMeters = 0;
                // Sums the ETA legs: legs of 600 s and 900 s give 1500 s, which is sent below as
                // 25 minutes.
                if (PageData.Eta != null)
                {
                    foreach (ETA eta in PageData.Eta)
                    {
                        duration += Double.Parse(eta.DurationValueInSeconds);
                        distanceMeters += Double.Parse(eta.DistanceValueInMeters);
                    }
                }
                string latitude = Convert.ToString(location.Latitude);
                string longitude = Convert.ToString(location.Longitude);
                // The start time is sent as Unix time from DateTime.Now, and the ETA totals as
                // rounded whole minutes and metres.
                PostDetails postDetails = CommonUtility.SetActionPostObject(TripNo, Constants.action_Trip_Start, IsPickType, PageData.Summary.IsFacilityStart, PageData.Summary.SealType,
                    CommonUtility.ToUnixTime(DateTime.Now), 0, latitude, longitude, PageData.Summary.DeviationLat, PageData.Summary.DeviationLong,
                    Constants.constAssID, Constants.constPin, latitude, longitude, Constants.constDistance, Convert.ToString(location.Speed), IsRange,
                    Constants.constReasonID, Constants.constReasonComments, Convert.ToInt32(Math.Round(duration / Constants.Integer_Value_Sixty)), Convert.ToInt32(Math.Round(distanceMeters)), PageData.TotalTolls, "[]");
                string data = string.Empty;
                helper.PostJsonFromService("/988-SP1/restservices/rest/TripAction", postDetails, string.Empty, out data);
                // An empty reply maps to the server error code; non-numeric text throws and ends
                // in the catch.
                int result = Convert.ToInt32(string.IsNullOrEmpty(data) ? Constants.server_errorCode : data);
                IsClicked = false;
                if (result == Constants.response_success_code)
                {
                    // Tracking and the in-progress flag are set only after the server has accepted
                    // the start.
                    DependencyServicesHelper.StartTripDistanceCalculation();
                    DependencyServicesHelper.SetFieldInMemory(Constants.is_In_Progress, Constants.String_Value_True);
                    DependencyServicesHelper.StartLocationUpdates(drivermobilenumber, TripNo, false, false);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The countdown is awaited to a stop before the progress page opens, so it
                        // no longer writes to tempent.
                        if (ReadyTrip != null)
                            await ReadyTrip.StopAsync();
                        DependencyServicesHelper.ShowMessage(string.Format(Constants.success_start, TripNo));
                        await Navigation.PushAsync(new ProgressPage(TripNo, drivermobilenumber, true, true));
                    });
                }
                else
                {
                    ShowResultPopup(result);
                }
            }
            catch (Exception ex)
            {
                IsClicked = false;
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(new NormalOkAlert(Constants.server_ExcepError, false)));
            }
        }
        #endregion

        #region Associates list
        /// <summary>
        /// Time-based guard for the escort call, separate from IsClicked.
        /// </summary>
        bool IsEscortCallClicked = false;
        private void OnEscortCallClicked(object sender, EventArgs e)
        {
            // A repeat tap within about 500 ms does not dial twice.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(500);
                IsEscortCallClicked = false;
            });
            if (!IsEscortCallClicked)
            {
                IsEscortCallClicked = true;
                // The tapped row's Associate comes from the sender's binding context.
                var associate = ((BindableObject)sender).BindingContext as Associate;
                if (associate != null && !string.IsNullOrEmpty(associate.EscortMobileNo))
                {
                    DependencyServicesHelper.ShowMessage(Constants.toaster_Escort_Call);
                    DependencyServicesHelper.DialNumber(associate.EscortMobileNo);
                }
                else
                {
                    DependencyServicesHelper.ShowMessage(Constants.toaster_Escort_NoContact);
                }
            }
        }

        private async void OnAssociateDetailsClick(object sender, EventArgs e)
        {
            // Taps on a control with no Associate context are ignored.
            var associate = ((BindableObject)sender).BindingContext as Associate;
            if (associate == null)
                return;
            // The popup receives the navigation fields derived during the load, not the raw source
            // or destination.
            await PopupNavigation.PushAsync(new AssociateDetails(associate.Type, associate.Gender, associate.SpecialCondition, "arrow1.png", associate.IsNaviVisible,
                associate.AssociateID, associate.AssociateName, associate.FinalDestination, associate.AssociateTime, associate.Navigate_Lat, associate.Navigate_Long,
                associate.AssociateAddress, associate.Facility, false));
        }
        #endregion

        /// <summary>
        /// Writes the whole minutes left until the start window closes into the view once a
        /// second; "0" once it has closed.
        /// </summary>
        class StartCountdown
        {
            /// <summary>
            /// Cancelled by Stop or StopAsync; a cancelled countdown cannot restart, so each load
            /// creates a new one.
            /// </summary>
            readonly CancellationTokenSource cts = new CancellationTokenSource();
            readonly Task running;

            public StartCountdown(DateTime closesAt, Label view)
            {
                // The loop starts at construction; its task is kept so StopAsync can wait for it.
                running = Run(closesAt, view, cts.Token);
            }

            async Task Run(DateTime closesAt, Label view, CancellationToken token)
            {
                try
                {
                    while (!token.IsCancellationRequested)
                    {
                        // Rounded up, so 4 min 10 s left shows 5, 30 seconds left shows 1, and
                        // only a closed window shows 0.
                        int minutesLeft = Math.Max(0, (int)Math.Ceiling((closesAt - DateTime.Now).TotalMinutes));
                        // Each update posts its own minutesLeft, captured for this pass of the
                        // loop.
                        Device.BeginInvokeOnMainThread(() => view.Text = Convert.ToString(minutesLeft));
                        if (minutesLeft == 0)
                            break;
                        // Cancelling the token ends this delay with TaskCanceledException, which
                        // is caught below so the task completes quietly.
                        await Task.Delay(1000, token);
                    }
                }
                catch (TaskCanceledException)
                {
                }
            }

            public void Stop()
            {
                // Does not wait for the loop to finish; StopAsync does.
                cts.Cancel();
            }

            public async Task StopAsync()
            {
                cts.Cancel();
                // Completes once the loop has exited, whether by cancellation or by reaching 0.
                await running;
            }
        }
    }
}
