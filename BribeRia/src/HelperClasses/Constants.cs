/*
 * Gathers the app's fixed values in one static class: numeric codes for trip actions, statuses,
 * reasons, list types and server responses, string keys, date and color formats, and the message
 * texts. Many of those texts are composite format strings whose {n} holes a caller fills through
 * string.Format. Nearly every member is a compile-time constant. Curr_Version and the tracker
 * instance are static fields set when the class is first initialized. The small helpers are a UTC
 * clock, a debug print that ScreenTracker sends screen names through, and GetNotifyToaster, which
 * turns a numeric status into a short message and has a catch-all for unknown values.
 */
using System;
using static BribeRia.HelperClasses.Constants;

namespace BribeRia.HelperClasses
{
    public static class Constants
    {
        /// <summary>
        /// This is a plain static field, not a const, so it reads App.AppVersionCode once, when
        /// Constants is initialized, and not on each access. Because it is not readonly, any code
        /// can reassign it later.
        /// </summary>
        public static string Curr_Version = App.AppVersionCode;

        /// <summary>
        /// These are const, so the compiler bakes their values into every referencing assembly;
        /// changing one means rebuilding those callers too, or they keep the old value.
        /// </summary>
        public const string constAssID = "999999";
        public const string constSpeed = "0";
        public const string constPin = "0";
        public const string constReasonID = "0";
        public const string constReasonComments = "NA";
        public const string constDistance = "0";
        public const string constOdometer = "0";

        /// <summary>
        /// The OTP length is written a second time as the literal 4 inside message_invalidOTP, so
        /// changing this value leaves that message out of step unless it is edited as well.
        /// </summary>
        public const int OTP_len = 4;
        public const int Map_BindingHome = 99;

        public const int min_allowed_date = -10;
        public const int max_allowed_date = 2;
        /// <summary>
        /// Both limits count characters; the mobile limit of 10 and the reason limit of 100 are
        /// plain counts, not indexes.
        /// </summary>
        public const int Mobile_Number_Max_Length = 10;
        public const int Reason_text_Max_Length = 100;

        /// <summary>
        /// date_Format has no time part; Curr_date_Format adds 24-hour hours and minutes;
        /// action_time_format adds seconds to that, so 14:05:09 formats as 14:05:09 at the end.
        /// </summary>
        public const string date_Format = "yyyy-MM-dd";
        public const string Curr_date_Format = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// The format uses 12-hour hh with the tt designator, so 14:05 formats as "02:05 PM" under
        /// a culture whose PM designator is "PM"; the designator text depends on the current
        /// culture.
        /// </summary>
        public const string time_Format = "hh:mm tt";
        public const string action_time_format = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The first three colors are six-digit RGB hex strings and so fully opaque.
        /// </summary>
        public const string color_BGM = "#004f5a";
        public const string color_brandingBlue = "#0033a0";
        public const string color_brandingGreen = "#00b140";
        /// <summary>
        /// This is eight-digit ARGB: the leading CC is the alpha byte, 204 of 255, which is about
        /// 80 percent opaque black.
        /// </summary>
        public const string color_Confirmation = "#CC000000";

        public const string App_Google_PlayStore_URL = "https://play.google.com/store/apps/details?id=onetransport.onetransport";

        public const string placeholder_login_txt = "Enter here   ";
        public const string String_Value_NA = "NA";
        public const string String_ZERO_KM = "0 km";
        public const int Integer_Value_Zero = 0;
        public const int Integer_Value_One = 1;
        /// <summary>
        /// 3600 is 60 × 60, so dividing a count of seconds by Integer_Value_In_Seconds gives hours;
        /// Integer_Value_Sixty converts one step, seconds to minutes or minutes to hours.
        /// </summary>
        public const int Integer_Value_Sixty = 60;
        public const int Integer_Value_Thousand = 1000;
        public const int Integer_Value_In_Seconds = 3600;
        public const string String_Value_Zero = "0";
        public const double Double_Value_Zero = 0.0;
        public const bool Boolean_Value_True = true;
        public const bool Boolean_Value_False = false;
        public const string String_Value_True = "true";
        public const string String_Value_False = "false";

        /// <summary>
        /// Upper- and lowercase forms are kept side by side, so an ordinal, case-sensitive
        /// comparison has to pick the form that matches its input.
        /// </summary>
        public const string String_Trip_Pickup = "PICKUP";
        public const string String_Trip_Drop = "DROP";

        public const string String_Trip_Pickup_Lowercase = "pickup";
        public const string String_Trip_Drop_Lowercase = "drop";

        public const string String_Yes = "YES";
        public const string String_No = "NO";

        public const string String_SUBMIT = "SUBMIT";
        public const string String_CANCEL = "CANCEL";

        /// <summary>
        /// Page identifiers are plain uppercase tokens; each value is distinct, so any one of them
        /// can serve as an unambiguous key.
        /// </summary>
        public const string Page_APP_Page = "APPPAGE";
        public const string Page_Home_Page = "HOMEPAGE";
        public const string Page_Ride_Schedule = "RIDESCHEDULE";
        public const string Page_Trip_Details = "TRIPDETAILS";
        public const string Page_Ride_Request = "RIDEREQUEST";
        public const string Page_Progress_page = "PROGRESSPAGE";
        public const string Page_Profile_Page = "PROFILEPAGE";

        public const string HashKey = "11";
        /// <summary>
        /// The reason type ids follow no order of meaning: end ride is 1, no-show is 2 and reject
        /// is 3.
        /// </summary>
        public const int reasons_Noshow = 2;
        public const int reasons_EndRide = 1;
        public const int reasons_Reject = 3;

        /// <summary>
        /// List type ids run consecutively from 4 to 9, and each pairs by name with a version key
        /// further down, for example List_Speed with Speed_Ver.
        /// </summary>
        public const int List_Geofence = 4;
        public const int List_Ports = 5;
        public const int List_Speed = 6;
        public const int List_GPSFacilities = 7;
        public const int List_DeviationRadius = 8;
        public const int List_StartEndFacilitywiseRadius = 9;

        /// <summary>
        /// The speed alert levels rise from 1 to 3 in the order Info, Warn, Critical.
        /// </summary>
        public const int speed_Type_Info = 1;
        public const int speed_Type_Warn = 2;
        public const int speed_Type_Critical = 3;

        public const int Zone_Entry = 1;
        public const int Zone_Exit = 2;

        /// <summary>
        /// Status texts are display strings with spaces and mixed case, so comparing them against
        /// another source has to match that exact spelling.
        /// </summary>
        public const string status_InProgress = "In Progress";
        public const string status_Completed = "Completed";
        public const string status_Cancelled = "Cancelled";
        public const string status_Aborted = "Aborted";
        public const string status_Accepted = "Accepted";
        public const string status_Scheduled = "Scheduled";

        public const string Text_Checkin = "Checkin";
        public const string Text_Checkout = "Checkout";

        /// <summary>
        /// These action type strings are distinct from the numeric action_* codes below and from
        /// the Type_* popup ids.
        /// </summary>
        public const string action_Type_NoShow_Click = "NoShow";
        public const string action_Type_End_Click = "EndClick";
        public const string action_Type_Panic_Click = "Panic";

        /// <summary>
        /// Type_* values run from 1 to 8 without gaps.
        /// </summary>
        public const int Type_CheckInOutPending = 1;
        public const int Type_NoShowClick = 2;
        public const int Type_NotInLocation = 3;
        public const int Type_AbortClick = 4;
        public const int Type_PanicClick = 5;
        public const int Type_EndOK = 6;
        public const int Type_OpenRoundTripPopUp = 7;
        public const int Type_Facility_Confirmation = 8;

        /// <summary>
        /// These string keys and the ones that follow must stay distinct from one another.
        /// MOBILE_NUM and MOBILE_NO differ only in their ending, so they do not collide.
        /// </summary>
        public const string is_In_Progress = "IS_IN_PROGRESS";
        public const string last_distance = "LAST_DISTANCE";
        public const string Message_Ver = "MSG_VERSION";
        public const string Geofence_Ver = "GEOFENCE_VERSION";
        public const string Port_Ver = "SERVERPORT_VERSION";
        public const string Speed_Ver = "SPEED_VERSION";
        public const string GPS_Ver = "GPSFACILITIES_VERSION";
        public const string Radius_Ver = "DEVIATION_VERSION";
        public const string StartEndRadius_Ver = "STARTEND_VERSION";

        public const string Mobile_Base = "MOBILE_NUM";
        public const string Mobile_Geofence = "MOBILE_NO";
        public const string FacilityName = "FACILITY_NAME";
        public const string GeofenceType = "GEOFENCE_TYPE";
        public const string GeofenceFEntryTime = "GEOFENCE_ENTRY";
        public const string OverSpeedCount = "OVER_SPEED_COUNT";
        public const string OverSpeedTime = "OVER_SPEED_TIME";
        public const string LastDeviationTriggerTime = "DEVIATION_ENTRY";

        public const string DriverID = "DRIVER_ID";
        public const string VehicleID = "VEHICLE_ID";

        public const string CityID = "CITY_ID";
        public const string Facility = "FACILITY_ID";
        public const string TripWayPoints = "TRIP_WAY_POINTS";

        /// <summary>
        /// The two panic kinds use separate values, 2 and 8, rather than consecutive ones.
        /// </summary>
        public const int NormalPanic = 2;
        public const int DeviationPanic = 8;

        /// <summary>
        /// Action codes run from 0 to 12, but 8 is never defined, so nothing here names an action
        /// with that value.
        /// </summary>
        public const int action_Zero = 0;
        public const int action_Trip_Accept = 1;
        public const int action_Trip_Reject = 2;
        public const int action_Trip_Start = 3;
        public const int action_Trip_End = 4;
        public const int action_Trip_boarding_Checkin = 5;
        public const int action_Trip_boarding_Noshow = 6;
        public const int action_Trip_boarding_Checkout = 7;
        public const int action_Trip_Panic_End = 9;
        public const int action_Trip_Bulk_Checkout = 10;
        public const int action_Trip_RoundTrip = 11;
        public const int action_Trip_Cancel = 12;

        /// <summary>
        /// Loader texts end in an ellipsis; the rejecting, abort and cancel loaders match in form,
        /// and Loader_action_Abortride and Loader_action_CancelRide carry identical text.
        /// </summary>
        public const string Loader_action_Authenticating_OTP = "Authenticating OTP...";
        public const string Loader_action_Authenticating = "Authenticating...";
        public const string Loader_action_Loggingin = "Logging In...";
        public const string Loader_action_RegenerateOTP = "Regenerating OTP...";
        public const string Loader_action_Accepting = "Accepting Trip...";
        public const string Loader_action_Rejecting = "Rejecting Trip...";
        public const string Loader_action_RideSchedule = "Fetching Rides..";
        public const string Loader_action_TripClick = "Loading Trip...";
        public const string Loader_action_Start = "Starting Trip...";
        public const string Loader_action_Chckin = "Checking IN...";
        public const string Loader_action_Chckout = "Checking OUT...";
        public const string Loader_action_Abortride = "Cancelling Trip...";
        public const string Loader_action_CancelRide = "Cancelling Trip...";
        public const string Loader_action_Endride = "Ending Trip...";
        public const string Loader_action_Routing = "Routing To Facility...";
        public const string Text_Loader = "Please Wait...";
        public const string Loader_action_Panic = "Triggering Panic Alert...";
        public const string Loader_action_NoSHOW = "Marking No Show...";
        public const string Loader_action_Refresh = "Refreshing...";
        public const string Loader_action_ProfileClick = "Fetching Profile...";
        public const string Loader_action_Reasons = "Fetching Reasons...";
        public const string Loader_action_Initializing = "Initializing App...";

        public const string header_Welcomemsg = "Information !";
        public const string toaster_ECC = "Call to Emergency Contact Center";
        public const string toaster_IVR = "Calling to IVR...";
        public const string toaster_Escort_Call = "Calling to Escort...";
        public const string toaster_Escort_NoContact = "No contact details available";
        public const string toaster_Panic = "Panic alert is triggered. Associate care team will reach you shortly.";
        public const string toaster_OTPAuth_success = "OTP authenticated successfully.";
        /// <summary>
        /// Both toaster texts take one argument at {0}: the associate id for the no-show message,
        /// and the escort action word for the update.
        /// </summary>
        public const string toaster_Noshow_marked = "NO SHOW marked for the Associate ID : {0}";
        public const string toaster_Escort_Update = "Escort has been {0}";

        /// <summary>
        /// Each "Trip No: {0}" message expects the trip number as its only argument.
        /// bulk_Checkout_Success and success_BulkChkout differ only by the final period.
        /// </summary>
        public const string success_end = "Trip No: {0} has been ended successfully.";
        public const string Route_success = "Trip No: {0} has been routed to facility successfully.";
        public const string bulk_Checkout_Success = "Associate(s) checkout completed successfully.";
        public const string bulkChkout_Alrdy_done = "Associate(s) already checkedout.";
        public const string success_panic = "Trip No: {0} has been ended and Panic alert is triggered.";
        public const string success_start = "Trip No: {0} has started successfully.";
        public const string success_accept = "Trip No: {0} has been accepted successfully";
        public const string success_reject = "Trip No: {0} has been rejected successfully";
        public const string success_cancel = "Trip No: {0} has been cancelled successfully";
        public const string success_BulkChkout = "Associate(s) checkout completed successfully";
        /// <summary>
        /// The embedded \r\n splits the text onto two lines wherever line breaks are honored.
        /// </summary>
        public const string server_error = "Oops !!! something went wrong. \r\n Please try again";
        public const string no_GPS_SignalNow = "No GPS connectivity. Please enable and try after sometime";
        public const string Drop_Start_On_Fac = "Drop Trip should start inside the Facility";
        public const string Refresh_TripDetails = "Kindly refresh the page";
        public const string timeout_exception = "Timeout exception. Please try again";
        public const string server_ExcepError = "Some error occurred, Please try again.";

        /// <summary>
        /// These string codes mostly mirror the int response_* codes by value: "103" matches 103
        /// and "101" matches 101. "105" and "109" have no int counterpart, and "100" matches
        /// response_data_not_found, not a general error.
        /// </summary>
        public const string server_Timeout = "103";
        public const string server_exceptionCode = "102";
        public const string server_sessionExpiredCode = "101";
        public const string server_errorCode = "100";
        public const string network_error = "104";
        public const string waitingForAsyncCall = "105";
        public const string insertSIM_errorCode = "106";
        public const string No_GPS_errorCode = "107";
        public const string No_Temp_errorCode = "108";
        public const string No_GPRS_errorCode = "109";
        /// <summary>
        /// Codes 113 through 115 and 150 also exist as int codes with the same numbers, so the
        /// string and int forms can be matched by converting one to the other.
        /// </summary>
        public const string Success_Logout = "113";
        public const string info_distance_Not_Computed = "114";
        public const string info_distance_Not_Available = "115";
        public const string server_Connection_Failure = "150";

        /// <summary>
        /// "151" pairs with response_Driver_Inactive at 151.
        /// </summary>
        public const string driver_Inactive = "151";

        /// <summary>
        /// The same codes under the names the profile page reads: session expired, no data
        /// connection.
        /// </summary>
        public const string LoginAuthenticationFailedCode = server_sessionExpiredCode;
        /// <summary>
        /// The value "109" has no int response code with the same number, so converting it to int
        /// finds no response_* match.
        /// </summary>
        public const string NetWorkErrorCode = No_GPRS_errorCode;

        /// <summary>
        /// The nested class keeps endpoint paths apart from the other constants; callers reach them
        /// as Constants.ServiceEndPoints.
        /// </summary>
        public static class ServiceEndPoints
        {
            /// <summary>
            /// The path both starts and ends with a slash, so whatever it is joined to must allow
            /// for both slashes.
            /// </summary>
            public const string GetDriverProfile = "/988-SP1/restservices/rest/GetDriverProfile/";
        }

        /// <summary>
        /// Codes 0 to 8 run without gaps, then jump to 95 and a block from 98 upward.
        /// </summary>
        public const int response_success_code = 0;
        public const int response_sla_exceeded_code = 1;
        public const int response_trip_already_inprogress_code = 2;
        public const int response_not_this_trip_code = 3;
        public const int response_trip_aborted_code = 4;
        public const int response_no_records_found_code = 5;
        public const int response_already_processed_code = 6;
        public const int response_already_rejected_code = 7;
        public const int response_Trip_AllocatedtoDiffVehicle = 8;

        /// <summary>
        /// In this upper block, 96, 97, 105 and 109 are not defined; 100 through 104 and 106
        /// through 108 share numbers with the string codes above.
        /// </summary>
        public const int response_trip_accepted = 95;
        public const int response_invalid_input_code = 98;
        public const int response_error_code = 99;
        public const int response_data_not_found = 100;
        public const int response_session_expired_code = 101;
        public const int response_server_error = 102;
        public const int response_Timeout_error = 103;
        public const int response_Network_error = 104;
        public const int response_insertSIM_errorCode = 106;
        public const int response_No_GPS_errorCode = 107;
        public const int response_No_Temp_errorCode = 108;

        /// <summary>
        /// Codes 110 to 112 exist only as ints; their matching texts are the string constants
        /// no_GPS_SignalNow, Drop_Start_On_Fac and Refresh_TripDetails, not numeric strings.
        /// </summary>
        public const int response_No_GPS_SignalNow = 110;
        public const int response_Drop_Start_On_Fac = 111;
        public const int response_Refresh_TripDetails = 112;
        public const int response_success_Logout = 113;
        public const int response_distance_Not_Computed = 114;
        public const int response_distance_Not_Available = 115;
        public const int response_Server_Connection_Failure = 150;
        public const int response_Driver_Inactive = 151;

        /// <summary>
        /// message_SLA_reject takes one argument, the time limit; message_SLA_Start takes two, the
        /// limit at {0} and the trip time at {1}.
        /// </summary>
        public const string message_SLA_reject = "You have exceeded the time limit of {0} to reject the trip.";
        public const string message_SLA_Start = "You have exceeded the time limit of {0} to start the trip. Your Trip Time was {1}.";
        public const string msg_Authenticating = "Authenticating OTP.....";
        public const string msg_TempFile_Cleared = "Please close the app and Login again";
        public const string msg_insertSIM = "Kindly insert the registered SIM in #Slot1";
        public const string msg_title_GPRS = "Network Connectivity";
        public const string msg_enable_GPRS = " Internet is slow or disconnected. Try connecting again ";
        public const string msg_failed_GPRS = "Your Network connection failed to connect";
        public const string msg_sucess_GPRS = "Network connection Succeeded";
        public const string msg_failure_internet = "Network connection error. Please try again.";
        public const string msg_success_logout = "Successfully logged out.";
        /// <summary>
        /// The distance messages embed \r\n pairs to lay out a numbered two-choice list over
        /// several lines.
        /// </summary>
        public const string msg_distance_Not_Computed = "Distance is currently not available\r\n\r\n 1.Distance computation might be in progress, Please check later.\r\n \r\n (or)\r\n \r\n 2.Due to in-accurate GPS signals distance not available. ";

        public const string msg_distance_Not_Available = "Distance is currently not available\r\n\r\n 1.Due to trip is not executed distance is not available. \r\n \r\n (or)\r\n \r\n 2.Due to in-accurate GPS signals distance not available. ";
        public const string msg_network_time_out_Error = "Network Timeout error. Please try again.";
        public const string msg_server_out_Error = "Server Connection Failed. Please try again.";
        public const string msg_sucess = "Success";
        public const string msg_SLA_Exceeded = "SLA Exceeded";
        /// <summary>
        /// This needs two arguments: the earlier trip number at {0} and its start time at {1}.
        /// </summary>
        public const string msg_Trip_Already_In_Progress = "Your previous Trip No: {0} started on {1} is already in progress. Please end that to start another trip.";
        public const string msg_Data_Not_Available_in_Server = "Data not retrieved from server, Please try again";
        public const string msg_Start_Approprite_trip = "Please start Appropriate trip";
        public const string msg_title_GPS = "GPS Connectivity";
        public const string msg_please_wait_GPS = "Enabling GPS Connectivity. Please Wait...";
        public const string msg_success_GPS_Enabled = "You have successfully enabled Google Location Services";
        public const string msg_failure_GPS_Enabled = "You have aborted  Google Location Services. App will be Closed";
        public const string msg_failure_GPS_Fused = "Location Services is turned off. Please turn on";
        public const string msg_enable_GPS = "To Continue, let your device turn on location, which uses Google's location service";
        public const string msg_invalid_Mobile_Number = "Invalid mobile number. Kindly enter the registered mobile number.";
        public const string msg_Number_Not_Registered = "Your mobile number is not registered with us.Try with a registered number.";
        public const string msg_waiting_for_OTP = "Waiting for OTP.....";
        public const string msg_delay_in_SMS = "Delay in sending SMS or registered SIM is not inserted in your mobile.";
        public const string msg_OTP_Not_Matching = "The SMS OTP is not matching. Please retry.";
        public const string msg_Enter_Mobno = "Enter the mobile number";
        public const string msg_App_Version = "App Version -  {0}";
        /// <summary>
        /// {0} receives the number to which the SMS is sent; the text is laid out over two lines by
        /// \r\n.
        /// </summary>
        public const string msg_PanicSMS = "Panic is currently in disabled mode. In case of real panic \r\nPlease send SMS 'PANIC' to {0} from associate authenticated number.";
        public const string msg_App_Closing = "Press back once again to exit";
        public const string msg_Session_Expired = "Session is expired. Please login again with registered mobile number.";

        public const string header_trip_already_in_progress = "Trip already in Progress \r\n Please end that ride before starting new ride.";

        public const string header_panic = "Please confirm to initiate PANIC alert.";

        public const string header_pickup_pointskipped = "Pick-up point skipped. Please mark NO-SHOW or CHECK-IN";
        public const string header_pickup_skipped = "Pick-up skipped. Please mark NO-SHOW or CHECK-IN";
        public const string header_drop_pointskipped = "Drop point skipped. Please mark CHECK-OUT";

        /// <summary>
        /// In these distance prompts a literal asterisk follows {0}, so "1.2 km" renders as "1.2
        /// km*"; {1} takes the associate's name or id.
        /// </summary>
        public const string header_Chkin_source_not_reached_Allow = "You are {0}* away from pick up location. Still want to CHECK-IN for {1} ?";
        public const string header_Chkin_source_not_reached_Dontallow = "You are {0}* away from pick up location. Can't proceed CHECK-IN for {1} ?";
        public const string header_chkout_destination_not_reached_Allow = "You are {0}* away from drop location. Still want to CHECK-OUT for {1} ?";
        public const string header_chkout_destination_not_reached_Disallow = "You are {0}* away from drop location. Can't proceed CHECK-OUT for {1} ?";

        public const string header_Chkin_otp = "Please enter CHECK-IN OTP for {0}";
        public const string header_Chkout_otp = "Please enter CHECK-OUT OTP for {0}";
        public const string header_BulkChkout = "Do you want to CHECK-OUT one or more associate(s) ?";

        public const string header_Noshow_location_not_reached_Allow = "You are {0}* away from pick up location. Still want to mark NO SHOW for {1} ?";
        public const string header_Noshow_location_not_reached_DisAllow = "You are {0}* away from pick up location. Can't proceed NO-SHOW for {1} ?";
        public const string header_Noshow = "Are you sure to mark NO SHOW for {0} ?";
        public const string header_Endride_location_not_reached_old = "Destination is not yet reached and you are {0}* away from location. Do you still want to end the trip?";
        /// <summary>
        /// The first argument is the distance and the second the kind of point, such as
        /// msg_Facility or msg_DropPoint.
        /// </summary>
        public const string header_Endride_location_not_reached = "Trip can't be ended\r\n \r\nYou are {0}* away from {1} point.";
        public const string header_trip_completed = "Trip is Completed. Kindly end the ride.";
        public const string header_trip_cancelled = "All associates marked NO-SHOW. Kindly cancel the ride.";
        public const string header_yet_to_CHKIN_CHKOUT = "One or more associates are yet to CHECK IN/ CHECK OUT. Do you really want to END RIDE? PANIC will be triggered. Trip will get Cancelled.";
        public const string header_EndTripNow = "You are {0}* away from {1} point\r\nKindly select the reason to Cancel Trip, PANIC will be triggered.";
        public const string header_Startride = "Source is yet to be reached and you are {0}* away from the location. Do you still want to start the trip?";
        public const string header_StartrideStopold = "You cannot Start the ride as Source is yet to be reached and you are {0}* away.";
        public const string header_StartPickValidation = "You are away from pick up : {0}* and Facility : {1}*";
        public const string header_StartDropValidation = "You are away from Facility : {0}*";
        /// <summary>
        /// The location popups take a leading message at {0} and then latitude, longitude pairs in
        /// order: current location first, then the target location.
        /// </summary>
        public const string header_DropLatLngs = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\nFacility Location : {3} , {4} ";
        public const string header_PickawayLatLngs = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\nPickup Location : {3} , {4} ";
        /// <summary>
        /// This one needs seven arguments, {0} through {6}: the message, then current, pickup and
        /// facility coordinates. Fewer arguments make string.Format throw a FormatException.
        /// </summary>
        public const string header_PickawaybothLatLngs = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\nPickup Location : {3} , {4}\r\n \r\nFacility Location : {5} ,{6}";
        public const string header_CheckinLocationPopup = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\n{3} Location : {4} , {5} ";
        public const string header_EndLocationPopup = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\nFacility/End Location : {3} , {4} ";
        public const string header_AbortPopup = "{0}\r\n \r\nCurrent Location : {1} , {2}\r\n \r\nEnd Location : {3} , {4} ";

        public const string header_TripNotStarted = "Trip can't be started";
        /// <summary>
        /// The start-trip templates differ in argument count: WithInRange pickup takes three,
        /// WithOutRange pickup takes four, and the drop variants take one or three.
        /// </summary>
        public const string header_StartPickUpWithInRange = "Starting the Trip from {0}.\r\n\r\nYou are {1}* away from {2}.";
        public const string header_StartPickupWithOutRange = "You are {0}* away from {1}.\r\n\r\n You are {2}* away from {3}";
        public const string header_StartDropWithInRange = "Starting the Trip from {0}.\r\n\r\n Press START to confirm";
        public const string header_StartDropWithOutRange = "You are {0}* away from {1}.\r\n\r\n Please start the Trip from {2}";
        public const string header_StartWithOutRangeValidation = "You moved {0}* away from {1}.\r\n\r\n Press Start Trip again";
        /// <summary>
        /// The leading and trailing spaces are part of the text.
        /// </summary>
        public const string header_facility_confirmation = " Do you want RIDE TO FACILITY? ";

        /// <summary>
        /// The point labels fill the {1} or {3} holes of the location templates above;
        /// msg_DropPoint reads "End", not "Drop".
        /// </summary>
        public const string msg_Facility = "Facility";
        public const string msg_PickUpPoint = "Pick-up point";
        public const string msg_DropPoint = "End";

        /// <summary>
        /// The start types and the seal types both use 1 and 2, so an int alone does not tell which
        /// of the two sets it belongs to.
        /// </summary>
        public const int int_FACILITY_START = 1;
        public const int int_PICKUP_START = 2;
        public const int int_SINGLE_SEAL_TYPE = 1;
        public const int int_DOUBLE_SEAL_TYPE = 2;
        public const string PAGE_RIDE_SCHEDULE = "Ride Schedule";
        public const string PAGE_RIDE_REQUEST = "You have a new ride request";
        /// <summary>
        /// Both page titles are the same prefix, ending in a space, to which the trip number is
        /// appended.
        /// </summary>
        public const string PAGE_PROGRESS = "Trip No - ";
        public const string PAGE_TRIP = "Trip No - ";

        /// <summary>
        /// button_Cancel and button_Submit hold the same text as String_CANCEL and String_SUBMIT.
        /// </summary>
        public const string button_Cancel = "CANCEL";
        public const string button_End_Ride = "END RIDE";
        public const string button_Abort = "CANCEL TRIP";
        public const string button_Close = "CLOSE";
        public const string button_Submit = "SUBMIT";
        public const string button_Facility = "RIDE TO FACILITY";

        /// <summary>
        /// {0} and {1} take button labels, such as button_End_Ride and button_Facility; the
        /// out-of-range variant takes the distance at {0} and the label at {1}.
        /// </summary>
        public const string header_EndDropWithInRange = "Click {0} to end the ride here \r\n (or) \r\n Press {1} to ride back to Facility";
        public const string header_EndDropWithEscortwithinRange = "This is an Escort trip  \r\n Press {0} to ride back to Facility";
        public const string header_EndDropWithOutRange = "You are {0}* away from End Point \r\n (or) \r\n Press {1} to ride back to Facility";

        /// <summary>
        /// The five reason prompts share just two texts, the "provide" form and the "select" form,
        /// each starting with an asterisk.
        /// </summary>
        public const string msg_provide_Noshow_reason = "*Please provide reason";
        public const string msg_select_Noshow_reason = "*Please select a reason";
        public const string msg_select_endride_reason = "*Please select a reason";
        public const string msg_provide_endride_reason = "*Please provide reason";
        public const string msg_provide_ridereject_reason = "*Please provide reason";
        public const string header_Update_Required = "A New version of the app available in Google Play store. Please update";
        public const string header_Force_Update = "Your app version is out dated. Please update to proceed.";
        /// <summary>
        /// This takes the device's OS version at {0} and the required version at {1}.
        /// </summary>
        public const string header_OS_Update = "Your android version {0} doesn't support. Please update to {1} start with One Transport";
        public const string header_Title_OS = "App not supported !";

        public const string header_Date_Update = "Your mobile date/time is incorrect, Please change";
        public const string btn_Date_change = "Update";

        public const string err_locationUpdates = "Error in accessing your location,Kindly close the app and try again";
        public const string err_Location_Waiting = "Enabling and Reading GPS location details, Kindly wait for few seconds ...";
        public const string err_Location_reading = "Enabling and Reading GPS location details, Kindly try after for few seconds.";

        /// <summary>
        /// {0} is followed by a literal percent sign, so an argument of 15 renders as "15% .".
        /// </summary>
        public const string msg_low_battery = "Your phone is low on battery with {0}% . kindly connect with the charger.";
        public const string header_low_battery = "Low on Battery !";

        public const string message_invalidOTP = "Please enter a valid 4 digits OTP.";
        public const string message_re_enter_OTP = "Please re-enter correct OTP.";

        //Over speed announcements
        public const string message_received_on = "Received on : ";
        /// <summary>
        /// {0} takes the over-speed occurrence count; message_received_on ends in a space before
        /// the time that follows.
        /// </summary>
        public const string message_overSpeed = "Over speed alert {0} occurence(s) ";

        /// <summary>
        /// These use 0 for in range and 1 for not in range, the reverse of a false/true reading.
        /// </summary>
        public const int IsRange = 0;
        public const int IsNotRange = 1;

        /// <summary>
        /// The enum's six base states run from 0 to 5; all remaining members reuse one of those
        /// values rather than adding new ones.
        /// </summary>
        public enum TypeofReceiver
        {
            Is_Network_Disabled = 0,
            Is_NetWork_Enabled = 1,
            Is_Fused_Disabled = 2,
            Is_Fused_Enabled = 3,
            Is_Screen_Enabled = 4,
            Is_Screen_Disabled = 5,
            /// <summary>
            /// The names the Android receivers send, each the same value as its Is_* state.
            /// Without Play Services the GPS dialog can't open, which pages show as location off.
            /// </summary>
            NoDataConnection = Is_Network_Disabled,
            /// <summary>
            /// Because several names share one value, switch statements cannot list two aliases of
            /// the same value as separate cases, and ToString or Enum.GetName on such a value may
            /// return any of its names.
            /// </summary>
            NETWORK_ERROR_BROADCAST_RECEIVER = Is_Network_Disabled,
            DataConnectionAvailable = Is_NetWork_Enabled,
            NETWORK_RESTORED_BROADCAST_RECEIVER = Is_NetWork_Enabled,
            ENABLE_LOCATION_ERROR_BROADCAST_RECEIVER = Is_Fused_Disabled,
            Unable_to_Change_GPS_status_in_Vital_Page = Is_Fused_Disabled,
            Unable_to_Change_GPS_status_in_sequence = Is_Fused_Disabled,
            PROVIDERS_CHANGED_BROADCAST_RECEIVER = Is_Fused_Enabled,
            SCREEN_ON_BROADCAST_RECEIVER = Is_Screen_Enabled,
            SCREEN_OFF_BROADCAST_RECEIVER = Is_Screen_Disabled,
        };

        /// <summary>
        /// Flag strings are uppercase tokens that a caller compares exactly; the OTP match and
        /// no-match flags differ only by the NOT_ part.
        /// </summary>
        public const string flag_Transport = "TRANSPORT";
        public const string flag_Invalid_Sim = "INVALID_SIM";
        public const string flag_OTP_Matched = "OTP_MATCHED";
        public const string flag_OTP_Not_Matched = "OTP_NOT_MATCHED";

        public const string flag_OTP = "OTP";

        #region Diagnostics
        /// <summary>
        /// Each get returns a fresh DateTime.UtcNow with Kind set to Utc; formatting it with the
        /// patterns above gives UTC time, not local time.
        /// </summary>
        public static DateTime GMTCurrentDateTime
        {
            get { return DateTime.UtcNow; }
        }

        /// <summary>
        /// Debug.WriteLine is compiled only when DEBUG is defined, so in a release build calls to
        /// Print, and through it ScreenTrack, produce no output.
        /// </summary>
        public static void Print(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// No analytics service is linked; screen names go to the debug output.
        /// </summary>
        public static readonly ScreenTracker _mGoogleAnalyticsHelper = new ScreenTracker();

        /// <summary>
        /// ScreenTracker has no fields, so the one shared instance carries no state from one call
        /// to the next.
        /// </summary>
        public class ScreenTracker
        {
            /// <summary>
            /// The screen name is passed straight to Print, without any change.
            /// </summary>
            public void ScreenTrack(string screenName)
            {
                Print(screenName);
            }
        }
        #endregion

        /// <summary>
        /// Maps a numeric status to a fixed message: several ids share one text, and any value
        /// without its own case, negative or otherwise, gets the default message.
        /// </summary>
        public static string GetNotifyToaster(int Cur_StatusID)
        {
            switch (Cur_StatusID)
            {
                case 0:
                    return "Accept the Trip";
                case 1:
                    return "Trip is already accepted";
                case 2:
                    return "Trip is already rejected";
                // Statuses 3, 5, 6 and 7 fall through to one shared return, so GetNotifyToaster(6)
                // gives "Trip is in progress".
                case 3:
                case 5:
                case 6:
                case 7:
                    return "Trip is in progress";
                case 4:
                    return "Trip is already in completed status";
                // 8 has no case between 7 and 9, so GetNotifyToaster(8) falls to the default, as
                // 10, 11 and 12 do.
                case 9:
                    return "Trip is Aborted";
                // The default covers every id without its own case, so the method never returns
                // null.
                default:
                    return "Trip Number not Matching ...";
            }
        }
    }
}
