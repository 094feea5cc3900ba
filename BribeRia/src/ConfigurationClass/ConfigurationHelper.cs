/*
 * Keeps the app's settings and the logged-in driver's details in public static fields that any
 * code in the process can read or assign. Each field starts at a fixed value and keeps the last
 * value written to it for the life of the process. That starting value is a literal, a Constants
 * value, or the language default of empty, zero or false. The comma-separated strings start with
 * enough parts for the values to be split at once. Fields without an initializer read as zero or
 * false until something assigns them.
 */
using BribeRia.HelperClasses;

namespace BribeRia.ConfigurationClass
{
    /// <summary>
    /// The app's settings in static fields. CommonUtility.SetConfigValInStaticVars fills them from
    /// the temp file, one field per EnumConfigDetails key; the session fields are set by the pages
    /// after login.
    /// </summary>
    public static class ConfigurationHelper
    {
        #region Not sent by the server
        /// <summary>
        /// Timeout in milliseconds of the envelope GET and POST calls.
        /// </summary>
        public static double AppTimeout = 60000;
        #endregion

        #region Strings
        /// <summary>
        /// The string settings start as empty strings rather than null, so a string check sees ""
        /// until a value is stored.
        /// </summary>
        public static string Config_Version = string.Empty;
        public static string Reject_SLA_Drop = string.Empty;
        public static string Reject_SLA_PickUp = string.Empty;
        public static string StartRide_SLA = string.Empty;
        public static string ECC_Num = string.Empty;
        public static string IVR_Num = string.Empty;
        public static string MinAndroidSupport = string.Empty;
        public static string message_version = string.Empty;
        public static string DisplayMessage = string.Empty;
        public static string Server_IP = string.Empty;
        /// <summary>
        /// These two comma-separated city lists are the inputs from which the IsWithinLatLng flags
        /// below are set.
        /// </summary>
        public static string Checkin_OutRangeEnabledCities = string.Empty;
        public static string NoShowWithinRangeEnabledCities = string.Empty;
        public static string Panic_Number = string.Empty;
        public static string PanicReason = string.Empty;
        /// <summary>
        /// "hours,minutes" windows and "info,warn,critical" limits; they are split without a
        /// null check, so they never hold null.
        /// </summary>
        public static string distance_starttime_AM = "0,0";
        /// <summary>
        /// Splitting "0,0" on ',' gives the two parts "0" and "0", so an hours-and-minutes read
        /// finds both elements before any server value is stored.
        /// </summary>
        public static string distance_endtime_PM = "0,0";
        public static string Speed_Start_AM = "0,0";
        public static string Speed_Start_PM = "0,0";
        /// <summary>
        /// "0,0,0" splits into three parts, one each for info, warn and critical.
        /// </summary>
        public static string Speed_AM_Value = "0,0,0";
        public static string Speed_PM_Value = "0,0,0";
        #endregion

        #region Doubles
        /// <summary>
        /// Day and night radius in km; start and end radius in metres.
        /// </summary>
        public static double DistanceRange;
        /// <summary>
        /// Doubles without an initializer read as 0 until a value is stored.
        /// </summary>
        public static double DistanceRangeNight;
        public static double StartRadiusRange;
        public static double EndRadiusRange;
        /// <summary>
        /// MapZoom_Value and max_speed_range also read as 0 until filled.
        /// </summary>
        public static double MapZoom_Value;
        public static double max_speed_range;
        /// <summary>
        /// Least accuracy in metres a fix needs to become the current location.
        /// </summary>
        public static double GPS_CurrLoc_Accuracy = 100;

        /// <summary>
        /// Version numbers for the facility, zone and server data start at 0.
        /// </summary>
        public static double StartEndRadiusfacilitywise_version;
        public static double gpsFacilities_version;
        public static double DeviationRadius_version;
        public static double geoZone_version;
        public static double serverPort_version;
        public static double serverSpeed_version;
        #endregion

        #region Integers
        /// <summary>
        /// Location update interval, in milliseconds as the location requests take it.
        /// </summary>
        public static long GPS_Interval_Sec = 10000;
        /// <summary>
        /// Int timers and counts without an initializer read as 0 until filled.
        /// </summary>
        public static int RedirectTimer;
        /// <summary>
        /// These take their starting values from Constants when the class is first used, and are
        /// then replaced by any value stored later.
        /// </summary>
        public static int MinAllowedDate = Constants.min_allowed_date;
        public static int MaxAllowedDate = Constants.max_allowed_date;
        public static int AppDateTimeSLAinMinutes;
        public static int LowBatterySLA;
        public static int Missed_Signals_Timer;
        /// <summary>
        /// The four server ports read as 0 until filled.
        /// </summary>
        public static int Server_Port1;
        public static int Server_Port2;
        public static int Server_Port3;
        public static int Server_Port4;
        public static int geofencepushcount;
        public static int Geofence_Pusher_Timer;
        public static int Geofence_Dequeue_Timer;
        public static int OverSpeedPushCount;
        public static int OverSpeed_Pusher_Timer;
        public static int GPSMissed_Push_Count;
        public static int GPSPushTimerviaAPI;
        public static int GPSPushCountViaAPI;
        public static int speed_accuracy1;
        public static int speed_accuracy2;
        public static int speed_accuracy3;
        public static int speed_subtract1;
        public static int speed_subtract2;
        public static int speed_subtract3;
        public static int DeviationPanic_Accuracy;
        public static int DeviationPanic_Timer;
        public static int DeviationPanic_KMS;
        public static int DeviationSignalsCount;
        public static int DeviationTriggerInMinutes;

        /// <summary>
        /// Int hours and minutes for the distance and speed windows; they read as 0 until assigned
        /// and hold numbers of the same shape as the "hours,minutes" strings above.
        /// </summary>
        public static int distance_starttime_Hours;
        public static int distance_starttime_Minutes;
        public static int distance_endtime_Hours;
        public static int distance_endtime_Minutes;
        public static int speed_starttime_Hours;
        public static int speed_starttime_Minutes;
        public static int speed_endtime_Hours;
        public static int speed_endtime_Minutes;
        #endregion

        #region Booleans
        /// <summary>
        /// Every flag reads as false until filled, so each feature is off by default.
        /// </summary>
        public static bool IsStartSLAEnabled;
        public static bool IsHttpLogExcepEnabled;
        public static bool Is_GZIP_Required;
        public static bool Is_Trip_Start_Validation_Enabled;
        public static bool IsOverSpeedEnabled;
        public static bool IsGPSSignals_Pushing;
        public static bool IsEmergencyWindow;
        public static bool RoundtripEscortchk;
        public static bool IsAutoEndPopupEnabled;
        public static bool Is_Geofence_Enabled;
        public static bool Is_Panic_Enabled;
        public static bool IsDeviceTimeEnabled;
        public static bool IsTollCountEnabled;
        public static bool IsGPSPusherViaAPIEnabled;
        public static bool AllowMissedSignalsViaAPI;
        public static bool IsAsyncGPSEnabled;
        public static bool IsCheckinoutSequenceWise;
        public static bool IsSpeedSubtractEnabled;
        public static bool IsGoogleSpeedEnabled;
        public static bool Is_DeviationPanic_Enabled;
        /// <summary>
        /// Set from the city lists by CommonUtility.SetWithinRangeCityWise.
        /// </summary>
        public static bool IsWithinLatLngEnabled;
        /// <summary>
        /// Also false until SetWithinRangeCityWise sets it.
        /// </summary>
        public static bool IsWithinLatLngEnabledForNoShow;
        #endregion

        #region Decimals
        /// <summary>
        /// The decimals carry the same info, warn and critical names as Speed_AM_Value and
        /// Speed_PM_Value, and read as 0 until filled.
        /// </summary>
        public static decimal speed_Info_AMValue;
        public static decimal speed_Warn_AMValue;
        public static decimal speed_Critical_AMValue;
        public static decimal speed_Info_PMValue;
        public static decimal speed_Warn_PMValue;
        public static decimal speed_Critical_PMValue;
        #endregion

        #region Session
        /// <summary>
        /// Server time of the last authentication, "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string Sql_Curr_Datetime = string.Empty;
        /// <summary>
        /// Session strings are empty before login and keep their values until a page overwrites
        /// them.
        /// </summary>
        public static string previous_inprogress_TripNumber = string.Empty;
        public static string previous_inprogress_TripDate = string.Empty;
        public static string driverName = string.Empty;
        /// <summary>
        /// The driver, vehicle, facility and city IDs read as 0 before login.
        /// </summary>
        public static int Driver_ID;
        public static int Driver_VehicleID;
        public static int Driver_FacilityID;
        public static int Driver_CityID;
        /// <summary>
        /// OTP validity in minutes.
        /// </summary>
        public static int OTPTimer;
        #endregion
    }
}
