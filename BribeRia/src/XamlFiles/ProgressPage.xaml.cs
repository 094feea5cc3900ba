/*
 * Shows a started or finished trip's associates and lets the driver end it, cancel it, send it
 * back to the facility or raise a panic alert. BindDetailsToPageOnAppearing fetches the trip,
 * stores it in PageData and sets each associate's check-in/out text, then updates the controls on
 * the main thread. The end and facility handlers read PageData and return while it is null. They
 * share IsActionClicked, so a second tap does nothing while a request or prompt is pending. Server
 * calls run inside Task.Run, and error codes from loading and from actions go through
 * ShowResultPopup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using BribeRia.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using Rg.Plugins.Popup.Services;

namespace BribeRia.XamlFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgressPage : ContentPage, INotifyPropertyChanged, ICommonReceiver
    {
        /// <summary>
        /// Chained from the trip constructor through this(), so the XAML controls exist before the
        /// trip fields, title and binding context are set.
        /// </summary>
        public ProgressPage()
        {
            // InitializeComponent builds the controls declared in the XAML, so named elements stay
            // null until it runs; keep it before any code that touches them.
            InitializeComponent();
        }

        #region Page data
        /// <summary>
        /// Appended to the GetRideDetails route, used in the page title and the success toasts, and
        /// sent with every trip action and panic alert.
        /// </summary>
        public string TripNo { get; set; } = string.Empty;
        /// <summary>
        /// Checked by BasicValidations before each load, and passed to StartLocationUpdates after
        /// an end action succeeds.
        /// </summary>
        public string drivermobilenumber = string.Empty;
        /// <summary>
        /// Result of BasicValidations. Empty means the checks passed; otherwise it is one of the
        /// named error codes handled in BindDetailsToPageOnAppearing, or a numeric code that goes
        /// to ShowResultPopup.
        /// </summary>
        public string err = string.Empty;
        /// <summary>
        /// Null until the first successful load and replaced whole on each reload; PostTripAction
        /// reads its Summary, Eta and TotalTolls.
        /// </summary>
        public ViewData PageData;
        /// <summary>
        /// Starts true and is reset on each load by comparing Summary.PickDropType, lowercased,
        /// with the pickup constant. It decides each associate's FinalDestination and where END
        /// RIDE must happen.
        /// </summary>
        public bool IsPickType = true;
        /// <summary>
        /// True once the trip rides back to the facility (action 11, status 11).
        /// </summary>
        public bool IsBacktoFacility = false;
        /// <summary>
        /// Set before the first await of an end or facility action and cleared when it finishes or
        /// is dismissed, so taps made during a dialog or request return at once.
        /// </summary>
        bool IsActionClicked = false;
        /// <summary>
        /// One HttpHelper serves every service call and exception log on this page.
        /// </summary>
        HttpHelper helper = new HttpHelper();
        #endregion

        /// <summary>
        /// Opened on a started trip (status 3, 11) or a finished one (4, 9, 12), which is shown
        /// without its actions.
        /// </summary>
        public ProgressPage(string tripNo, string mobileNo, bool isFromSchedule, bool isRefresh) : this()
        {
            TripNo = tripNo;
            drivermobilenumber = mobileNo;
            // The title is the progress prefix followed by the trip number.
            Title = Constants.PAGE_PROGRESS + tripNo;
            NavigationPage.SetHasBackButton(this, true);
            // XAML bindings resolve against this page's own properties.
            BindingContext = this;
        }

        #region Load
        /// <summary>
        /// Runs on a worker thread: GET GetRideDetails for the trip into lstProgress, with each
        /// associate's check-in/out state.
        /// </summary>
        public void BindDetailsToPageOnAppearing()
        {
            // Any exception, including a response code that Convert.ToInt32 cannot parse, is
            // logged in the background and shown as the generic server error popup.
            try
            {
                string resp = string.Empty;
                // Runs before every request; only an empty result lets the trip be fetched.
                err = GetMobileDetails.BasicValidations(Constants.Page_Progress_page, drivermobilenumber);
                if (string.IsNullOrEmpty(err))
                {
                    // On true, resp holds the trip JSON; on false it holds an error code or is
                    // empty.
                    if (helper.GetJsonFromService("/988-SP1/restservices/rest/GetRideDetails/" + TripNo, out resp))
                    {
                        ViewData JsonObj = helper.GetTripDataFromService(resp);
                        // A null result or a trip without associates is reported as not found and
                        // leaves the earlier PageData in place.
                        if (JsonObj == null || JsonObj.Associates == null)
                        {
                            ShowResultPopup(Constants.response_data_not_found, Constants.action_Zero);
                            return;
                        }
                        PageData = JsonObj;
                        // ToLower on a null PickDropType throws, and the catch handles it.
                        IsPickType = PageData.Summary.PickDropType.ToLower() == Constants.String_Trip_Pickup_Lowercase;
                        IsBacktoFacility = PageData.Summary.CurrentStatus == Constants.action_Trip_RoundTrip;
                        foreach (Associate associate in PageData.Associates)
                        {
                            // For a pick-up the associate's Source is shown as the end point; for
                            // a drop, their Destination.
                            associate.FinalDestination = IsPickType ? associate.Source : associate.Destination;
                            // NO SHOW wins over any time. An empty CheckInTime gives "Yet to
                            // CHECK-IN"; otherwise the text is Text_Checkin, " : " and the time.
                            associate.TextChkIn = associate.IsNoShow ? "NO SHOW" : string.IsNullOrEmpty(associate.CheckInTime) ? "Yet to CHECK-IN" : Constants.Text_Checkin + " : " + associate.CheckInTime;
                            // A no-show associate gets an empty check-out line rather than "Yet to
                            // CHECK-OUT".
                            associate.TextChkOut = associate.IsNoShow ? string.Empty : string.IsNullOrEmpty(associate.CheckOutTime) ? "Yet to CHECK-OUT" : Constants.Text_Checkout + " : " + associate.CheckOutTime;
                        }
                        // Action controls appear only for a trip that has started or is riding
                        // back; any other status shows the list alone.
                        bool isRunning = PageData.Summary.CurrentStatus == Constants.action_Trip_Start || IsBacktoFacility;
                        // Runs on a worker thread, so every control update is queued to the main
                        // thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            lblTripInfo.Text = string.Format("{0} | {1}", PageData.Summary.Source, PageData.Summary.Destination);
                            lblTripStatus.Text = PageData.Summary.Status;
                            lstProgress.ItemsSource = PageData.Associates;
                            slActions.IsVisible = isRunning;
                            // The facility button is offered only on drop trips.
                            btnFacility.IsVisible = isRunning && !IsPickType;
                            IsEndRide.IsVisible = isRunning;
                        });
                    }
                    else
                    {
                        // An empty resp becomes server_errorCode before parsing, so the popup
                        // always gets a number.
                        ShowResultPopup(Convert.ToInt32(string.IsNullOrEmpty(resp) ? Constants.server_errorCode : resp), Constants.action_Zero);
                    }
                }
                else if (err == Constants.No_Temp_errorCode)
                {
                    // This code opens HomePage with the code, not a popup.
                    Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(new HomePage(err, null)));
                }
                else if (err == Constants.No_GPS_errorCode)
                {
                    // A GPS failure goes to the platform GPS check instead of a popup.
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                else if (err == Constants.No_GPRS_errorCode)
                {
                    // A data-connection failure shows a platform message instead of a popup.
                    DependencyServicesHelper.ShowMessage(Constants.msg_failed_GPRS);
                }
                else
                {
                    // Any other validation result is parsed as a numeric code for the popup.
                    ShowResultPopup(Convert.ToInt32(err), Constants.action_Zero);
                }
            }
            catch (Exception ex)
            {
                // Logging is started without awaiting, so the error popup is queued at once.
                Task.Run(() => helper.ExceptionLogService(ex));
                Device.BeginInvokeOnMainThread(() => PopupNavigation.PushAsync(new NormalOkAlert(Constants.server_ExcepError, false)));
            }
        }

        /// <summary>
        /// The trip's contact number for a call: the escort's, the only number the trip carries.
        /// </summary>
        string GetContactNumber(string numberType)
        {
            // Returns empty when PageData, its Summary or the escort number is missing, so callers
            // get a string rather than null.
            return PageData == null || PageData.Summary == null || string.IsNullOrEmpty(PageData.Summary.EscortMobileNo) ? string.Empty : PageData.Summary.EscortMobileNo;
        }

        /// <summary>
        /// 101 goes back to the login form; any other code shows its text for the action.
        /// </summary>
        void ShowResultPopup(int code, int actionType)
        {
            // Queued to the main thread so worker-thread callers such as the load can use it.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Session expiry replaces MainPage outright, dropping this page and its navigation
                // stack, instead of pushing a popup.
                if (code == Constants.response_session_expired_code)
                    Application.Current.MainPage = new MasterDriver(Constants.server_sessionExpiredCode, true);
                else
                    PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(code, actionType, Constants.Page_Progress_page), false));
            });
        }
        #endregion

        #region Trip actions
        /// <summary>
        /// Posts TripAction for this trip from the current location; returns the server's code.
        /// The end actions (4, 9, 12) stop the trip's distance count and send it as the odometer.
        /// </summary>
        int PostTripAction(int actionId, string reasonId, string reasonComments, bool isRange)
        {
            // With no current location, latitude and longitude are sent as String_Value_Zero and
            // speed as constSpeed.
            Android.Locations.Location location = DependencyServicesHelper.GetCurrentLocation();
            string latitude = location == null ? Constants.String_Value_Zero : Convert.ToString(location.Latitude);
            string longitude = location == null ? Constants.String_Value_Zero : Convert.ToString(location.Longitude);
            string speed = location == null ? Constants.constSpeed : Convert.ToString(location.Speed);
            // Non-end actions send constDistance; only end actions send the measured distance.
            string distance = Constants.constDistance;
            bool isEnd = actionId == Constants.action_Trip_End || actionId == Constants.action_Trip_Panic_End || actionId == Constants.action_Trip_Cancel;
            if (isEnd)
            {
                // Stops the running distance count and rounds it with Math.Round's default to-even
                // rule, so 1234.5 becomes 1234.
                distance = Convert.ToString(Math.Round(DependencyServicesHelper.StopTripDistanceCalculation()));
            }
            // Sums every ETA leg: legs of 600 and 900 seconds give 1500 seconds, sent divided by
            // Integer_Value_Sixty and rounded. Double.Parse throws on a non-numeric leg, and the
            // caller's catch handles it.
            double duration = 0, distanceMeters = 0;
            if (PageData.Eta != null)
            {
                foreach (ETA eta in PageData.Eta)
                {
                    duration += Double.Parse(eta.DurationValueInSeconds);
                    distanceMeters += Double.Parse(eta.DistanceValueInMeters);
                }
            }
            // An empty RideStartTime sends 0. Otherwise the text is parsed with Convert.ToDateTime
            // under the current culture, then converted by ToUnixTime.
            long startTimeUTC = string.IsNullOrEmpty(PageData.Summary.RideStartTime) ? 0 : CommonUtility.ToUnixTime(Convert.ToDateTime(PageData.Summary.RideStartTime));
            // The end timestamp is sent only for end actions; other actions send 0.
            PostDetails postDetails = CommonUtility.SetActionPostObject(TripNo, actionId, IsPickType, PageData.Summary.IsFacilityStart, PageData.Summary.SealType,
                startTimeUTC, isEnd ? CommonUtility.ToUnixTime(DateTime.Now) : 0, PageData.Summary.StartLat, PageData.Summary.StartLong, PageData.Summary.DeviationLat, PageData.Summary.DeviationLong,
                Constants.constAssID, Constants.constPin, latitude, longitude, distance, speed, isRange, reasonId, reasonComments,
                Convert.ToInt32(Math.Round(duration / Constants.Integer_Value_Sixty)), Convert.ToInt32(Math.Round(distanceMeters)), PageData.TotalTolls, "[]");
            string data = string.Empty;
            // The server's code is read from data rather than from the call's return value. Empty
            // data becomes server_errorCode, and non-numeric data makes Convert.ToInt32 throw to
            // the caller.
            helper.PostJsonFromService("/988-SP1/restservices/rest/TripAction", postDetails, string.Empty, out data);
            return Convert.ToInt32(string.IsNullOrEmpty(data) ? Constants.server_errorCode : data);
        }

        /// <summary>
        /// Runs an end action (4 end, 9 panic end, 12 cancel) off the UI thread; on success the
        /// trip is closed on the phone, tracking goes back to driver mode and the schedule opens.
        /// </summary>
        async Task ExecuteEndAction(int actionId, string reasonId, string reasonComments, bool isRange, string loaderText, string successText)
        {
            // Runs on the UI thread, so the loader is shown directly before the post moves to a
            // worker thread.
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = loaderText;
            // Stays response_error_code if the post throws, so a crash ends in the error popup,
            // not the success path.
            int result = Constants.response_error_code;
            try
            {
                result = await Task.Run(() => PostTripAction(actionId, reasonId, reasonComments, isRange));
            }
            catch (Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
            }
            // The loader and the tap guard are cleared before branching, so a failure popup leaves
            // the page usable again.
            ShowActivityInd.IsVisible = false;
            IsActionClicked = false;
            if (result == Constants.response_success_code)
            {
                // The stored in-progress flag is cleared before tracking restarts with this
                // driver's number.
                DependencyServicesHelper.SetFieldInMemory(Constants.is_In_Progress, Constants.String_Value_False);
                DependencyServicesHelper.StartLocationUpdates(drivermobilenumber, string.Empty, false, true);
                DependencyServicesHelper.ShowMessage(string.Format(successText, TripNo));
                // Returns to the root page, leaving this finished trip's page.
                await Navigation.PopToRootAsync();
            }
            else
            {
                // The action id is passed so the popup text matches the end, panic-end or cancel
                // action.
                ShowResultPopup(result, actionId);
            }
        }

        /// <summary>
        /// Ride back to the facility (action 11), after the driver confirms unless the choice was
        /// already made in the end-ride prompt.
        /// </summary>
        async void ExecuteIsFacilityAction(bool isBackToFacility, bool isConfirmed, bool isRange)
        {
            // Also returns when called while another action holds the guard, which is why
            // ExecuteEndClick clears the flag before calling.
            if (IsActionClicked || PageData == null)
                return;
            // When the trip already rides back, only the route toast is shown and nothing is
            // posted again.
            if (isBackToFacility)
            {
                DependencyServicesHelper.ShowMessage(string.Format(Constants.Route_success, TripNo));
                return;
            }
            // Set before the dialog, so taps while it is open are ignored.
            IsActionClicked = true;
            // isConfirmed is true when the driver already chose the facility in ExecuteEndClick,
            // which skips this second prompt.
            if (!isConfirmed && !await DisplayAlert(Constants.button_Facility, Constants.header_facility_confirmation, Constants.String_Yes, Constants.String_No))
            {
                IsActionClicked = false;
                return;
            }
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = Constants.Loader_action_Routing;
            // Stays response_error_code if the post throws.
            int result = Constants.response_error_code;
            try
            {
                result = await Task.Run(() => PostTripAction(Constants.action_Trip_RoundTrip, Constants.constReasonID, Constants.constReasonComments, isRange));
            }
            catch (Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
            }
            ShowActivityInd.IsVisible = false;
            IsActionClicked = false;
            if (result == Constants.response_success_code)
            {
                // Set at once so the facility choice is remembered even before the reload
                // finishes.
                IsBacktoFacility = true;
                DependencyServicesHelper.ShowMessage(string.Format(Constants.Route_success, TripNo));
                // Reloads on a worker thread, which refreshes the status and the action buttons
                // through the main-thread update.
                await Task.Run(() => BindDetailsToPageOnAppearing());
            }
            else
            {
                ShowResultPopup(result, Constants.action_Trip_RoundTrip);
            }
        }

        /// <summary>
        /// END RIDE: with associates yet to check in/out the trip ends with a panic (9) for a
        /// reason picked from the end-ride reasons; when every associate is NO SHOW it is cancelled
        /// (12); else it ends (4) within the end radius of the facility or the last drop point.
        /// </summary>
        async void ExecuteEndClick()
        {
            if (IsActionClicked || PageData == null)
                return;
            IsActionClicked = true;
            try
            {
                var associates = PageData.Associates;
                // Needs at least one associate: an empty list is never treated as all no-show.
                bool allNoShow = associates.Count > 0 && associates.All(a => a.IsNoShow);
                // Pending means any associate who is not a no-show still lacks a check-in or
                // check-out time. When all are no-shows this is false, so cancel is tried first.
                bool pending = associates.Any(a => !a.IsNoShow && (string.IsNullOrEmpty(a.CheckInTime) || string.IsNullOrEmpty(a.CheckOutTime)));
                if (allNoShow)
                {
                    if (await DisplayAlert(Constants.button_Abort, Constants.header_trip_cancelled, Constants.String_Yes, Constants.String_No))
                    {
                        await ExecuteEndAction(Constants.action_Trip_Cancel, Constants.constReasonID, Constants.constReasonComments, true, Constants.Loader_action_CancelRide, Constants.success_cancel);
                        return;
                    }
                }
                else if (pending)
                {
                    if (await DisplayAlert(Constants.button_End_Ride, Constants.header_yet_to_CHKIN_CHKOUT, Constants.String_Yes, Constants.String_No))
                    {
                        // A null reason (cancel, dismiss or failed fetch) falls through to the
                        // guard reset at the end.
                        DriverAction reason = await SelectEndRideReason();
                        if (reason != null)
                        {
                            await ExecuteEndAction(Constants.action_Trip_Panic_End, reason.ActionId, reason.RejectReason, false, Constants.Loader_action_Endride, Constants.success_panic);
                            return;
                        }
                    }
                }
                else
                {
                    // Pick-ups end at the facility; drops at the last drop point, or at the
                    // facility once the trip rides back to it.
                    bool toFacility = IsPickType || IsBacktoFacility;
                    // Drop trips not yet riding back use the last associate's DestinationLat,
                    // converted from text. With no associates, Last throws and the catch shows the
                    // generic error.
                    double endLat = IsPickType ? PageData.Summary.DestinationLat : IsBacktoFacility ? PageData.Summary.SourceLat : Convert.ToDouble(associates.Last().DestinationLat);
                    double endLng = IsPickType ? PageData.Summary.DestinationLng : IsBacktoFacility ? PageData.Summary.SourceLng : Convert.ToDouble(associates.Last().DestinationLng);
                    string distance, latitude, longitude;
                    bool noGPSSignal;
                    // Checks the current position against the end point; distance, the current
                    // coordinates and the no-signal flag come back as out values.
                    bool isRange = CommonUtility.ValidatepickupdropforStartEnd(endLat, endLng, false, out distance, out noGPSSignal, out latitude, out longitude);
                    if (noGPSSignal)
                    {
                        await PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_No_GPS_SignalNow, 0, Constants.Page_Progress_page), false));
                    }
                    else if (!isRange)
                    {
                        // The formatted text has every asterisk stripped before it goes into the
                        // location popup.
                        string message = string.Format(Constants.header_Endride_location_not_reached, distance, toFacility ? Constants.msg_Facility : Constants.msg_DropPoint).Replace("*", string.Empty);
                        await PopupNavigation.PushAsync(new NormalOkAlert(string.Format(Constants.header_EndLocationPopup, message, latitude, longitude, endLat, endLng), false));
                    }
                    else if (!toFacility && ConfigurationHelper.RoundtripEscortchk && PageData.Summary.Escort == Constants.String_Value_True)
                    {
                        // An escort drop trip rides back to the facility before it ends.
                        if (await DisplayAlert(Constants.button_Facility, string.Format(Constants.header_EndDropWithEscortwithinRange, Constants.button_Facility), Constants.button_Facility, Constants.button_Cancel))
                        {
                            // Cleared first because ExecuteIsFacilityAction returns at once while
                            // the guard is set. The call is not awaited, and the return skips the
                            // reset below.
                            IsActionClicked = false;
                            ExecuteIsFacilityAction(IsBacktoFacility, true, isRange);
                            return;
                        }
                    }
                    else if (!toFacility)
                    {
                        // The sheet returns the cancel text or null when dismissed. Neither
                        // matches a button, so the method falls through to the reset.
                        string choice = await DisplayActionSheet(string.Format(Constants.header_EndDropWithInRange, Constants.button_End_Ride, Constants.button_Facility), Constants.button_Cancel, null, Constants.button_End_Ride, Constants.button_Facility);
                        if (choice == Constants.button_Facility)
                        {
                            // Same reset as the escort branch, so the facility call is not blocked
                            // by this method's own guard.
                            IsActionClicked = false;
                            ExecuteIsFacilityAction(IsBacktoFacility, true, isRange);
                            return;
                        }
                        if (choice == Constants.button_End_Ride)
                        {
                            await ExecuteEndAction(Constants.action_Trip_End, Constants.constReasonID, Constants.constReasonComments, isRange, Constants.Loader_action_Endride, Constants.success_end);
                            return;
                        }
                    }
                    else if (await DisplayAlert(Constants.button_End_Ride, Constants.header_trip_completed, Constants.button_End_Ride, Constants.button_Cancel))
                    {
                        await ExecuteEndAction(Constants.action_Trip_End, Constants.constReasonID, Constants.constReasonComments, isRange, Constants.Loader_action_Endride, Constants.success_end);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging is awaited here before the generic popup, unlike the load path.
                await Task.Run(() => helper.ExceptionLogService(ex));
                await PopupNavigation.PushAsync(new NormalOkAlert(Constants.server_ExcepError, false));
            }
            // Reached after any declined prompt, location popup or exception. Success paths return
            // earlier because ExecuteEndAction clears the guard itself.
            IsActionClicked = false;
        }

        /// <summary>
        /// The end-ride reasons (MasterReasons/1) in an action sheet; null when none is picked or
        /// the list can't be had.
        /// </summary>
        async Task<DriverAction> SelectEndRideReason()
        {
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = Constants.Loader_action_Reasons;
            string output = string.Empty;
            // The fetch runs on a worker thread while the loader shows the reasons text.
            bool loaded = await Task.Run(() => helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.reasons_EndRide, out output));
            ShowActivityInd.IsVisible = false;
            if (!loaded)
            {
                // The error is reported against the panic-end action, and null tells the caller to
                // stop.
                ShowResultPopup(Convert.ToInt32(string.IsNullOrEmpty(output) ? Constants.server_errorCode : output), Constants.action_Trip_Panic_End);
                return null;
            }
            var reasons = helper.GetDriverActionsFromService(output).RideRejectReasons;
            // Offers each reason's RejectReason text; cancel or dismiss returns text that matches
            // no reason.
            string picked = await DisplayActionSheet(Constants.msg_select_endride_reason, Constants.button_Cancel, null, reasons.Select(r => r.RejectReason).ToArray());
            // Maps the chosen title back to its reason. With duplicate titles the first one wins;
            // no match returns null.
            return reasons.FirstOrDefault(r => r.RejectReason == picked);
        }

        /// <summary>
        /// Type 1 is the panic button: a PANIC alert after confirmation when panic is enabled,
        /// else how to raise it by SMS. Any other type shows its header text.
        /// </summary>
        async void Showpopup(int type, string header, string associateId, string details)
        {
            // Both 1 and Type_PanicClick count as the panic button; every other type just shows
            // header.
            if (type != 1 && type != Constants.Type_PanicClick)
            {
                await PopupNavigation.PushAsync(new NormalOkAlert(header, false));
                return;
            }
            // With panic disabled, no request is sent; the driver is shown how to raise it by SMS
            // to Panic_Number.
            if (!ConfigurationHelper.Is_Panic_Enabled)
            {
                await PopupNavigation.PushAsync(new NormalOkAlert(string.Format(Constants.msg_PanicSMS, ConfigurationHelper.Panic_Number), false));
                return;
            }
            if (!await DisplayAlert("PANIC", Constants.header_panic, Constants.String_Yes, Constants.String_No))
                return;
            // The loader is shown only after the driver confirms, and the location and distance
            // are read on the worker thread.
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = Constants.Loader_action_Panic;
            string data = string.Empty;
            bool sent = false;
            try
            {
                sent = await Task.Run(() =>
                {
                    Android.Locations.Location location = DependencyServicesHelper.GetCurrentLocation();
                    PostDetails panic = CommonUtility.SetPanicPostObject(TripNo,
                        location == null ? Constants.String_Value_Zero : Convert.ToString(location.Latitude),
                        location == null ? Constants.String_Value_Zero : Convert.ToString(location.Longitude),
                        location == null ? Constants.constSpeed : Convert.ToString(location.Speed),
                        Convert.ToString(Math.Round(DependencyServicesHelper.GetDistanceTraveledInMetres())),
                        Constants.NormalPanic, ConfigurationHelper.PanicReason);
                    // sent is the post's own return value; data keeps any code the server sent
                    // back.
                    return helper.PostJsonFromService("/988-SP1/restservices/rest/PanicAlert", panic, string.Empty, out data);
                });
            }
            catch (Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
            }
            // A failure's data is used as the popup code only when it is all digits. Empty or
            // other text becomes server_errorCode, so Convert.ToInt32 does not throw here.
            ShowActivityInd.IsVisible = false;
            if (sent)
                DependencyServicesHelper.ShowMessage(Constants.toaster_Panic);
            else
                ShowResultPopup(Convert.ToInt32(string.IsNullOrEmpty(data) || !data.All(char.IsDigit) ? Constants.server_errorCode : data), Constants.action_Zero);
        }
        #endregion
    }
}
