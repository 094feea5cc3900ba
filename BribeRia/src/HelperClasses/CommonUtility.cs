/*
 * Works out, from the device's current GPS fix, whether the device is within a configured radius
 * of a given point, and formats the gap as text in km or metres. The radii, speed thresholds and
 * many switches are statics on ConfigurationHelper. SetConfigValInStaticVars loads them from the
 * temp file and parses the "hours,minutes" and threshold strings. The Update methods that
 * validateAndDownloadConfigurations runs refresh versioned master tables in the local database and
 * override the radii with non-zero database values, and GetDistanceRadius and GetSpeedInfoForType
 * then read them by time of day. The Set...PostObject methods serialise request data to JSON and
 * compress it into PostDetails, and the remaining helpers compare date strings with limits, match
 * city lists and clean or format text.
 */
using Android.Locations;
using Newtonsoft.Json;
using BribeRia.ConfigurationClass;
using BribeRia.EntityModel;
using BribeRia.ModelClasses;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BribeRia.HelperClasses
{
    /// <summary>
    /// Every member is static, so the private fields below and the ConfigurationHelper values this
    /// class writes are shared by all callers, including the background task started in
    /// validateAndDownloadConfigurations.
    /// </summary>
    public static class CommonUtility
    {
        /// <summary>
        /// One HttpHelper is reused by the Update methods for their GET requests, while
        /// CalculateDistTravelled creates its own. Because those Update methods run inside
        /// Task.Run, this instance is used off the UI thread.
        /// </summary>
        private static HttpHelper helper = new HttpHelper();
        /// <summary>
        /// The day and night radii last read from the local database by UpdateDeviationRadius. A
        /// database value of 0 leaves ConfigurationHelper.DistanceRange or DistanceRangeNight as it
        /// was.
        /// </summary>
        private static double DistanceArroundDay = 0;
        private static double DistanceArroundNight = 0;
        /// <summary>
        /// The start and end radii last read from the database by UpdateNewlyAddedGPSFacilities.
        /// Like the day and night pair, they serve only as the source for the ConfigurationHelper
        /// copies.
        /// </summary>
        private static double DistanceRangeStart = 0;
        private static double DistanceRangeEnd = 0;

        /// <summary>
        /// Checks whether the current fix lies within GetDistanceRadius of the given point, and
        /// also returns the fix and a readable distance. It returns true when the fix is within the
        /// radius, when there is no fix at all (noGPSSignal true) or when an exception occurs. It
        /// returns false when the fix is beyond the radius or reads exactly 0,0. Callers need
        /// noGPSSignal to tell a missing fix apart from a pass.
        /// </summary>
        public static bool ValidateCheckINOUTlatlng(double pickdroplat, double pickdroplng, out string distance, out bool noGPSSignal, out string currLatitude, out string currLongitude)
        {
            // Every out value gets a default first, so each early return and the catch path leave
            // all of them assigned: distance "0" and empty coordinates.
            noGPSSignal = false;
            distance = "0";
            currLatitude = string.Empty;
            currLongitude = string.Empty;
            try
            {
                Android.Locations.Location lcObjGPS = DependencyServicesHelper.GetCurrentLocation();
                noGPSSignal = (lcObjGPS != null) ? false : true;
                // A fix of exactly 0,0 is treated as unusable, but because noGPSSignal is false in
                // that case the method returns false here, the same value as an out-of-range
                // result, with distance still "0".
                if (noGPSSignal || ((lcObjGPS != null) && (lcObjGPS.Latitude == 0 && lcObjGPS.Longitude == 0)))
                {
                    return noGPSSignal;
                }

                // The target is wrapped in an Android Location with an empty provider name only so
                // that DependencyServicesHelper.CalculateDistance can take two Location objects.
                Android.Locations.Location orgln = new Android.Locations.Location("");
                orgln.Latitude = pickdroplat;
                orgln.Longitude = pickdroplng;
                currLatitude = lcObjGPS.Latitude.ToString();
                currLongitude = lcObjGPS.Longitude.ToString();
                // flDistance is the CalculateDistance result divided by
                // Constants.Integer_Value_Thousand. It is compared with 1 to choose the km label
                // and with GetDistanceRadius, so that radius must be in the same unit as this
                // quotient.
                var flDistance = DependencyServicesHelper.CalculateDistance(orgln, lcObjGPS) / Constants.Integer_Value_Thousand;
                if (flDistance > 1)
                {
                    // Above 1 the quotient is rounded to a whole number, with the unit passed as
                    // the second format argument: 1.6 gives "2 km" and 12.4 gives "12 km".
                    distance = string.Format("{0:0}{1}", flDistance, " km");
                }
                else
                {
                    // At or below 1, the three decimals are read as a count. 0.257 formats as
                    // ".257"; removing the point leaves "257", which Convert.ToInt32 turns into
                    // 257 and shows as "257 meters". Exactly 1 gives "1.000" and then 1000, while
                    // anything below 0.0005 gives ".000", then 0, shown as "1 meter".
                    distance = flDistance.ToString("#.000");
                    if (distance.Contains("."))
                    {
                        distance = distance.Replace(".", "");
                    }
                    var distanceInMtrs = Convert.ToInt32(distance);
                    if (distanceInMtrs < 1)
                    {
                        distance = "1 meter";
                    }
                    else
                    {
                        distance = distanceInMtrs + " meters";
                    }
                }
                // The comparison is strict, so a distance equal to the radius counts as inside.
                // GetDistanceRadius picks the radius by the current time of day.
                if (flDistance > GetDistanceRadius())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including the number conversion above, shows the message and
                // reports true, the same as an in-range result. The out values keep whatever had
                // been assigned before the failure.
                DependencyServicesHelper.ShowMessage(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Performs the same check and builds the same distance text as ValidateCheckINOUTlatlng,
        /// but does not return the device coordinates. The two bodies must be changed together if
        /// the formatting or the radius rule changes.
        /// </summary>
        public static bool Validatepickupdroplatlng(double pickdroplat, double pickdroplng, out string distance, out bool noGPSSignal)
        {
            noGPSSignal = false;
            distance = "0";
            try
            {
                Android.Locations.Location lcObjGPS = DependencyServicesHelper.GetCurrentLocation();
                noGPSSignal = (lcObjGPS != null) ? false : true;
                if (noGPSSignal || ((lcObjGPS != null) && (lcObjGPS.Latitude == 0 && lcObjGPS.Longitude == 0)))
                {
                    return noGPSSignal;
                }

                Android.Locations.Location orgln = new Android.Locations.Location("");
                orgln.Latitude = pickdroplat;
                orgln.Longitude = pickdroplng;
                var flDistance = DependencyServicesHelper.CalculateDistance(orgln, lcObjGPS) / Constants.Integer_Value_Thousand;
                if (flDistance > 1)
                {
                    distance = string.Format("{0:0}{1}", flDistance, " km");
                }
                else
                {
                    distance = flDistance.ToString("#.000");
                    if (distance.Contains("."))
                    {
                        distance = distance.Replace(".", "");
                    }
                    var distanceInMtrs = Convert.ToInt32(distance);
                    if (distanceInMtrs < 1)
                    {
                        distance = "1 meter";
                    }
                    else
                    {
                        distance = distanceInMtrs + " meters";
                    }
                }
                // This uses the same time-of-day radius as the check-in/out variant, and again a
                // distance equal to the radius passes.
                if (flDistance > GetDistanceRadius())
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DependencyServicesHelper.ShowMessage(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Works like the other two validators, but compares against a start or end radius instead
        /// of the time-of-day radius. flDistance is multiplied back by
        /// Constants.Integer_Value_Thousand before the test, so the stored start and end ranges
        /// must be in the unit CalculateDistance returns. Latitude and Longitude receive the fix as
        /// text, and the return rules for no fix, a 0,0 fix and exceptions match the other
        /// validators.
        /// </summary>
        public static bool ValidatepickupdropforStartEnd(double pickdroplat, double pickdroplng, bool IsStart, out string distance, out bool noGPSSignal, out string Latitude, out string Longitude)
        {
            noGPSSignal = false;
            distance = "0";
            int distanceInMtrs = 0;
            double radiusSetInMtrs = 0;
            Latitude = string.Empty;
            Longitude = string.Empty;
            try
            {
                Android.Locations.Location lcObjGPS = DependencyServicesHelper.GetCurrentLocation();
                noGPSSignal = (lcObjGPS != null) ? false : true;
                if (noGPSSignal || ((lcObjGPS != null) && (lcObjGPS.Latitude == 0 && lcObjGPS.Longitude == 0)))
                {
                    return noGPSSignal;
                }

                Android.Locations.Location orgln = new Android.Locations.Location("");
                orgln.Latitude = pickdroplat;
                orgln.Longitude = pickdroplng;
                Latitude = lcObjGPS.Latitude.ToString();
                Longitude = lcObjGPS.Longitude.ToString();
                var flDistance = DependencyServicesHelper.CalculateDistance(orgln, lcObjGPS) / Constants.Integer_Value_Thousand;
                if (flDistance > 1)
                {
                    distance = string.Format("{0:0}{1}", flDistance, " km");
                }
                else
                {
                    distance = flDistance.ToString("#.000");
                    if (distance.Contains("."))
                    {
                        distance = distance.Replace(".", "");
                    }
                    distanceInMtrs = Convert.ToInt32(distance);
                    if (distanceInMtrs < 1)
                    {
                        distance = "1 meter";
                    }
                    else
                    {
                        distance = distanceInMtrs + " meters";
                    }
                }
                // IsStart picks which stored range applies: the start range for a trip start, the
                // end range otherwise. A stored range of 0 means none is set for the facility, so
                // the configured radius is used.
                if (IsStart)
                {
                    // GetRangeforStart is read from the database on each call rather than taken
                    // from a cached field, so a table refreshed by
                    // UpdateNewlyAddedRadiusforStartEnd takes effect immediately.
                    radiusSetInMtrs = App.Database.GetRangeforStart();
                    radiusSetInMtrs = radiusSetInMtrs != 0 ? radiusSetInMtrs : ConfigurationHelper.StartRadiusRange;
                }
                else
                {
                    radiusSetInMtrs = App.Database.GetRangeforEnd();
                    radiusSetInMtrs = radiusSetInMtrs != 0 ? radiusSetInMtrs : ConfigurationHelper.EndRadiusRange;
                }

                // For example, a quotient of 0.25 multiplied by a constant of 1000 gives 250:
                // against a radius of 300 the method returns true, and against 200 it returns
                // false. Equality counts as inside.
                if (flDistance * Constants.Integer_Value_Thousand > radiusSetInMtrs)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                DependencyServicesHelper.ShowMessage(ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Returns DistanceRange inside the day window that runs from
        /// distance_starttime_Hours/Minutes to distance_endtime_Hours/Minutes, and
        /// DistanceRangeNight outside it. For a window of 6:00 to 22:00, 21:30 gives the day value
        /// and 23:00 the night value. The hour and minute fields come from ConvertTimeIntoValues,
        /// so they keep their initial values until SetConfigValInStaticVars has run.
        /// </summary>
        public static double GetDistanceRadius()
        {
            try
            {
                if (IsTimeOfDayBetween(DateTime.Now, new TimeSpan(ConfigurationHelper.distance_starttime_Hours, ConfigurationHelper.distance_starttime_Minutes, 0), new TimeSpan(ConfigurationHelper.distance_endtime_Hours, ConfigurationHelper.distance_endtime_Minutes, 0)))
                {
                    return ConfigurationHelper.DistanceRange;
                }
                else
                {
                    return ConfigurationHelper.DistanceRangeNight;
                }
            }
            catch
            {

            }
            // Reached only when building the window or the comparison throws; the day radius is
            // then the fallback.
            return ConfigurationHelper.DistanceRange;
        }

        /// <summary>
        /// Returns the speed threshold for a level: the AM values apply inside the window from
        /// speed_starttime_* to speed_endtime_*, and the PM values outside it. Any SpeedType other
        /// than the info and warn constants, including an unknown one, gets the critical value. The
        /// thresholds are filled by ConvertOverSpeedStringIntoValues or
        /// ConvertOverSpeedStringIntoObj, and 0 is returned only when an exception occurs.
        /// </summary>
        public static decimal GetSpeedInfoForType(int SpeedType)
        {
            try
            {
                if (IsTimeOfDayBetween(DateTime.Now, new TimeSpan(ConfigurationHelper.speed_starttime_Hours, ConfigurationHelper.speed_starttime_Minutes, 0), new TimeSpan(ConfigurationHelper.speed_endtime_Hours, ConfigurationHelper.speed_endtime_Minutes, 0)))
                {
                    if (SpeedType == Constants.speed_Type_Info)
                    {
                        return ConfigurationHelper.speed_Info_AMValue;
                    }
                    else if (SpeedType == Constants.speed_Type_Warn)
                    {
                        return ConfigurationHelper.speed_Warn_AMValue;
                    }
                    else
                    {
                        return ConfigurationHelper.speed_Critical_AMValue;
                    }
                }
                else
                {
                    if (SpeedType == Constants.speed_Type_Info)
                    {
                        return ConfigurationHelper.speed_Info_PMValue;
                    }
                    else if (SpeedType == Constants.speed_Type_Warn)
                    {
                        return ConfigurationHelper.speed_Warn_PMValue;
                    }
                    else
                    {
                        return ConfigurationHelper.speed_Critical_PMValue;
                    }
                }
            }
            catch
            {

            }
            return 0;
        }

        /// <summary>
        /// Only the time-of-day part of time is compared, and both bounds are inclusive. Equal
        /// bounds mean the whole day. When end is earlier than start the window wraps past
        /// midnight: 22:00 to 06:00 includes 23:30 and 05:00 but not 12:00. Otherwise a window of
        /// 06:00 to 22:00 includes both 06:00 and 22:00.
        /// </summary>
        static bool IsTimeOfDayBetween(DateTime time, TimeSpan startTime, TimeSpan endTime)
        {
            if (endTime == startTime)
                return true;
            else if (endTime < startTime)
                return time.TimeOfDay <= endTime ||
                    time.TimeOfDay >= startTime;
            else
                return time.TimeOfDay >= startTime &&
                    time.TimeOfDay <= endTime;
        }

        /// <summary>
        /// Creates a new ResultCodes on each call and passes the three arguments straight to
        /// getEnumKey, so the text comes entirely from that method.
        /// </summary>
        public static string GetResultdescription(int response, int actiontype, string frompage)
        {
            ResultCodes RC = new ResultCodes();
            return RC.getEnumKey(response, actiontype, frompage);
        }

        /// <summary>
        /// Accepts only ASCII letters, digits, whitespace and commas, anchored at both ends, so
        /// "Block 5, Gate" passes and "A-1" fails. The * quantifier lets an empty string pass,
        /// while a null argument makes Regex.IsMatch throw. A new Regex is built on each call.
        /// </summary>
        public static bool isAlphaNumeric(string strToCheck)
        {
            Regex rg = new Regex(@"^[a-zA-Z0-9\s,]*$");
            return rg.IsMatch(strToCheck);
        }

        /// <summary>
        /// An extension method that keeps only ASCII letters, digits and underscores, in their
        /// original order. Spaces and letters outside A-Z are dropped as well, so "AB-12 x" becomes
        /// "AB12x". A null string throws when the loop enumerates it.
        /// </summary>
        public static string RemoveSpecialCharacters(this string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '_')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// to convert date into unix time in milliseconds
        /// </summary>
        public static long ToUnixTime(DateTime date)
        {
            // ToUniversalTime treats a Local or Unspecified date as local time, so the same
            // wall-clock value gives different results in different time zones; a Utc date is used
            // unchanged. For example, 1970-01-01 00:00:01 UTC gives 1000. ToLocalTime below takes
            // seconds, not this unit.
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((date.ToUniversalTime() - epoch).TotalMilliseconds);
        }

        /// <summary>
        /// to convert unix time in seconds into a date string
        /// </summary>
        public static string ToLocalTime(long utc)
        {
            try
            {
                // The seconds are added to the UTC epoch and the result is formatted without
                // converting to the device's time zone, so 60 gives "1970-01-01 00:01" everywhere.
                // A value beyond the DateTime range throws in AddSeconds, and the current local
                // time is returned instead.
                DateTime utcTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(utc);
                return utcTime.ToString("yyyy-MM-dd HH:mm"); ;
            }
            catch
            {
                return DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        /// to trim tabs and spaces from the text
        /// </summary>
        public static string Trim_Text(string texttobetrimmed)
        {
            try
            {
                // Null and empty input are returned unchanged. Only tab and space characters are
                // removed, from both ends, so other whitespace such as line breaks remains.
                if (!string.IsNullOrEmpty(texttobetrimmed))
                {
                    return texttobetrimmed.Trim('\t', ' ');
                }
            }
            catch
            {
            }
            return texttobetrimmed;
        }

        public static string Calculate_Distance(string km)
        {
            try
            {
                // Expects text like the "N km" labels the validators build. Only the exact " km"
                // suffix is removed, and Convert.ToDecimal then parses with the current culture.
                // Math.Round without a mode rounds halves to even, so "2.5 km" gives "2 km" and
                // "3.5 km" gives "4 km". Null, empty or non-numeric input lands in the catch and
                // yields "0 km".
                decimal roundedValue = Math.Round(Convert.ToDecimal(km.Replace(" km", "")));
                return roundedValue.ToString() + " km";
            }
            catch
            {
                return "0 km";
            }
        }

        public static string Append_S(int value)
        {
            try
            {
                // Gives the plural suffix for a count: only values above 1 get "s", so 0 and
                // negative counts read as singular; for example, 0 gives "" and 2 gives "s".
                return value > 1 ? "s" : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Fills AuthenticateObject.AuthInstance from the phone details and from device facts read
        /// through GetMobileDetails. It then serialises that object to JSON, passes it through
        /// CheckandCompress and stores the result in PostDetails.PostInstance. Both objects come
        /// from static members rather than being created here, so a second call before the first
        /// result is sent changes the same fields. SIMNumber is filled from MobileNumber.
        /// </summary>
        public static PostDetails SetAuthenticatePostObject(PhoneDetails obj)
        {
            PostDetails pobj = PostDetails.PostInstance;
            pobj.Flag = string.Empty;
            pobj.ZippedObjInString = string.Empty;
            AuthenticateObject.AuthInstance.MobileNumber = obj.MobileNumber;
            AuthenticateObject.AuthInstance.SIMNumber = obj.MobileNumber;
            AuthenticateObject.AuthInstance.UniqueNumber = obj.UniqueNumber_1;
            AuthenticateObject.AuthInstance.Is_Multi_SIM = obj.Multi_SIM;
            AuthenticateObject.AuthInstance.Pin = obj.OTP;
            AuthenticateObject.AuthInstance.DeviceModel = obj.DeviceModel;
            AuthenticateObject.AuthInstance.SerialNo = obj.SerialNo;
            AuthenticateObject.AuthInstance.ValidateFlag = obj.ValidateFlag;
            AuthenticateObject.AuthInstance.AppVersion = Constants.Curr_Version;
            // When the temp file exists, its config version takes priority over
            // ConfigurationHelper.Config_Version, whatever ReadTempField returns for that key.
            if (IsTempFileExist())
            {
                AuthenticateObject.AuthInstance.ConfigVersion = GetMobileDetails.ReadTempField("ConfigVersion");
            }
            else
            {
                AuthenticateObject.AuthInstance.ConfigVersion = ConfigurationHelper.Config_Version;
            }
            AuthenticateObject.AuthInstance.DeviceAndroidVersion = GetMobileDetails.GetAndroidVersion();
            AuthenticateObject.AuthInstance.RAMSize = GetMobileDetails.GetRAMSize();
            AuthenticateObject.AuthInstance.NetworkName = GetMobileDetails.GetConnectedNetwork();
            AuthenticateObject.AuthInstance.MobileABI = GetMobileDetails.GetMobileABI();
            // Serialisation happens only after every field is set, so a field assigned after this
            // line would not reach the payload. Flag is set next, outside the compressed JSON.
            pobj.ZippedObjInString = DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(AuthenticateObject.AuthInstance));
            pobj.Flag = obj.ValidateFlag;
            return pobj;
        }

        /// <summary>
        /// Copies every argument into TripActionObject.ActionInstance and packs its JSON into
        /// PostDetails.PostInstance the same way SetAuthenticatePostObject does; Flag stays empty.
        /// Speed is the only value that is transformed.
        /// </summary>
        public static PostDetails SetActionPostObject(string tripNo, int actionID, bool IsPickType, bool isFacilityStart, int sealType, long startTimeUTC, long endTimeUTC, string startLat, string startLong, string deviationlat, string deviationlng, string associateID, string pin, string lat, string lng, string distance, string speed, bool isRange, string reasonID, string reasonComments, int preDuration, int preDistance, int totalTolls, string associateCollection)
        {
            PostDetails actionobj = PostDetails.PostInstance;
            actionobj.Flag = string.Empty;
            actionobj.ZippedObjInString = string.Empty;
            TripActionObject.ActionInstance.TripNumber = tripNo;
            TripActionObject.ActionInstance.ActionID = actionID;
            TripActionObject.ActionInstance.IsPickType = IsPickType;
            TripActionObject.ActionInstance.IsFacilityStart = isFacilityStart;
            TripActionObject.ActionInstance.AssociateID = associateID;
            TripActionObject.ActionInstance.AssociatePin = pin;
            TripActionObject.ActionInstance.Latitude = lat;
            TripActionObject.ActionInstance.Longitude = lng;
            TripActionObject.ActionInstance.SealType = sealType;
            TripActionObject.ActionInstance.StartTimeUTC = startTimeUTC;
            TripActionObject.ActionInstance.EndTimeUTC = endTimeUTC;
            TripActionObject.ActionInstance.StartLat = startLat;
            TripActionObject.ActionInstance.StartLong = startLong;
            TripActionObject.ActionInstance.DeviationLat = deviationlat;
            TripActionObject.ActionInstance.DeviationLong = deviationlng;
            TripActionObject.ActionInstance.DistanceTravelled = distance;
            // speed is parsed with the current culture and rewritten with two decimals, so
            // "42.456" becomes "42.46". A null speed converts to 0 and gives "0.00". Non-numeric
            // text throws a FormatException out of this method after the earlier fields have
            // already been written to ActionInstance.
            TripActionObject.ActionInstance.Speed = string.Format("{0:0.00}", Convert.ToDouble(speed));
            TripActionObject.ActionInstance.IsRange = isRange;
            TripActionObject.ActionInstance.ReasonID = reasonID;
            TripActionObject.ActionInstance.ReasonComments = reasonComments;
            TripActionObject.ActionInstance.preDuration = preDuration;
            TripActionObject.ActionInstance.preDistance = preDistance;
            TripActionObject.ActionInstance.TotalTolls = totalTolls;
            TripActionObject.ActionInstance.AssociateCollection = associateCollection;
            actionobj.ZippedObjInString = DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(TripActionObject.ActionInstance));
            return actionobj;
        }

        /// <summary>
        /// Packs PanicObject.PanicInstance the same way SetActionPostObject packs its object, but
        /// stores every value, speed included, exactly as passed, with no conversion that could
        /// fail on format.
        /// </summary>
        public static PostDetails SetPanicPostObject(string tripNo, string latitude, string longitude, string speed, string odometer, int panicType, string panicReason)
        {
            PostDetails panicobj = PostDetails.PostInstance;
            panicobj.Flag = string.Empty;
            panicobj.ZippedObjInString = string.Empty;
            PanicObject.PanicInstance.TripNumber = tripNo;
            PanicObject.PanicInstance.Latitude = latitude;
            PanicObject.PanicInstance.Longitude = longitude;
            PanicObject.PanicInstance.Speed = speed;
            PanicObject.PanicInstance.Odometer = odometer;
            PanicObject.PanicInstance.PanicType = panicType;
            PanicObject.PanicInstance.AlertReason = panicReason;
            panicobj.ZippedObjInString = DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(PanicObject.PanicInstance));
            return panicobj;
        }

        /// <summary>
        /// The whole list is serialised as one JSON array. An empty sequence gives "[]" before
        /// compression. The background pushes post their own object: the shared PostInstance may
        /// be a page's request being built at the same time.
        /// </summary>
        public static PostDetails SetGeofencePostObject(IEnumerable<GeofenceEntries> entries)
        {
            PostDetails postObj = new PostDetails();
            postObj.Flag = string.Empty;
            postObj.ZippedObjInString =  DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(entries));
            return postObj;
        }

        /// <summary>
        /// Works like SetGeofencePostObject: each call gets a fresh PostDetails, and the whole
        /// sequence is serialised as one JSON array and compressed.
        /// </summary>
        public static PostDetails SetOverSpeedPostObject(IEnumerable<OverSpeedEntries> entries)
        {
            PostDetails postObj = new PostDetails();
            postObj.Flag = string.Empty;
            postObj.ZippedObjInString =  DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(entries));
            return postObj;
        }

        /// <summary>
        /// Uses the same pattern for queued GPS entries. The serializer enumerates the sequence
        /// here, so a deferred query is evaluated at this point.
        /// </summary>
        public static PostDetails SetGPSViaAPIPostObject(IEnumerable<GPSEntries> entries)
        {
            PostDetails postCredential = new PostDetails();
            postCredential.Flag = string.Empty;
            postCredential.ZippedObjInString = DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(entries));
            return postCredential;
        }

        /// <summary>
        /// Posts the trip number and driver number to the GPS distance endpoint using a new
        /// HttpHelper and returns the raw response text. The success value that PostJsonFromService
        /// returns stays inside this method, so the caller sees only the response string.
        /// </summary>
        public static string CalculateDistTravelled(string tripNo , string mobno)
        {
            string response = string.Empty;
            HttpHelper distHelper = new HttpHelper();
            distHelper.PostJsonFromService("/988-SP1/restservices/rest/GetGPSBasedDistance", GetGPSDistPOSTObj(tripNo , mobno), string.Empty, out response);
            return response;
        }
        /// <summary>
        /// Builds the request body for CalculateDistTravelled using PostDetails.PostInstance and
        /// GPSDistance.GPSInstance. FromTime and ToTime are always sent as 0, so the request is
        /// identified by trip number and driver number alone.
        /// </summary>
        public static PostDetails GetGPSDistPOSTObj(string tripNo, string mobno)
        {
            PostDetails gpsdistCredential = PostDetails.PostInstance;
            gpsdistCredential.Flag = string.Empty;
            gpsdistCredential.ZippedObjInString = string.Empty;
            GPSDistance.GPSInstance.TripNumber = tripNo;
            GPSDistance.GPSInstance.DriverNumber = mobno;
            GPSDistance.GPSInstance.FromTime = 0;
            GPSDistance.GPSInstance.ToTime = 0;
            gpsdistCredential.ZippedObjInString = DependencyServicesHelper.CheckandCompress(JsonConvert.SerializeObject(GPSDistance.GPSInstance));
            return gpsdistCredential;
        }

        /// <summary>
        /// Copies server-driven settings from the temp file into ConfigurationHelper statics, then
        /// parses the time and speed strings into numeric fields; nothing changes when the file is
        /// absent. A key is applied only when its text is non-empty, so a blank key keeps the
        /// previous value. All keys share one try block: the first failed conversion, such as "1"
        /// for a Convert.ToBoolean key or "12.5" for a Convert.ToInt32 key, silently skips every
        /// later key and the parsing step.
        /// </summary>
        public static void SetConfigValInStaticVars()
        {
            if (IsTempFileExist())
            {
                try
                {
                    // Each key is read twice, once for the empty test and once for the value, so
                    // ReadTempField runs twice per applied setting on every call.
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("distanceAround")))
                    {
                        // If UpdateDeviationRadius runs after this method, non-zero database
                        // values replace this day radius and the night radius.
                        // UpdateNewlyAddedGPSFacilities does the same for StartRadiusRange and
                        // EndRadiusRange, so whichever runs last decides.
                        ConfigurationHelper.DistanceRange = Convert.ToDouble(GetMobileDetails.ReadTempField("distanceAround"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("StartRadiusinMtrs")))
                    {
                        ConfigurationHelper.StartRadiusRange = Convert.ToDouble(GetMobileDetails.ReadTempField("StartRadiusinMtrs"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("EndRadiusinMtrs")))
                    {
                        ConfigurationHelper.EndRadiusRange = Convert.ToDouble(GetMobileDetails.ReadTempField("EndRadiusinMtrs"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("redirectTimer")))
                    {
                        ConfigurationHelper.RedirectTimer = Convert.ToInt32(GetMobileDetails.ReadTempField("redirectTimer"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Reject_SLA_Drop")))
                    {
                        ConfigurationHelper.Reject_SLA_Drop = Convert.ToString(GetMobileDetails.ReadTempField("Reject_SLA_Drop"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Reject_SLA_PickUp")))
                    {
                        ConfigurationHelper.Reject_SLA_PickUp = Convert.ToString(GetMobileDetails.ReadTempField("Reject_SLA_PickUp"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("StartRide_SLA")))
                    {
                        ConfigurationHelper.StartRide_SLA = Convert.ToString(GetMobileDetails.ReadTempField("StartRide_SLA"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsStartSLAEnabled")))
                    {
                        ConfigurationHelper.IsStartSLAEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsStartSLAEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsHttpLogExcepEnabled")))
                    {
                        ConfigurationHelper.IsHttpLogExcepEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsHttpLogExcepEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("ConfigVersion")))
                    {
                        ConfigurationHelper.Config_Version = Convert.ToString(GetMobileDetails.ReadTempField("ConfigVersion"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MinAllowedDate")))
                    {
                        ConfigurationHelper.MinAllowedDate = Convert.ToInt32(GetMobileDetails.ReadTempField("MinAllowedDate"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MaxAllowedDate")))
                    {
                        ConfigurationHelper.MaxAllowedDate = Convert.ToInt32(GetMobileDetails.ReadTempField("MaxAllowedDate"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Is_GZIP_Required")))
                    {
                        ConfigurationHelper.Is_GZIP_Required = Convert.ToBoolean(GetMobileDetails.ReadTempField("Is_GZIP_Required"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("AppDateTimeSLAinMinutes")))
                    {
                        ConfigurationHelper.AppDateTimeSLAinMinutes = Convert.ToInt32(GetMobileDetails.ReadTempField("AppDateTimeSLAinMinutes"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("LowBatterySLA")))
                    {
                        ConfigurationHelper.LowBatterySLA = Convert.ToInt32(GetMobileDetails.ReadTempField("LowBatterySLA"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Emergency_ContactNo")))
                    {
                        ConfigurationHelper.ECC_Num = GetMobileDetails.ReadTempField("Emergency_ContactNo");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IVR_No")))
                    {
                        ConfigurationHelper.IVR_Num = GetMobileDetails.ReadTempField("IVR_No");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MissedSignals_timer")))
                    {
                        ConfigurationHelper.Missed_Signals_Timer = Convert.ToInt32(GetMobileDetails.ReadTempField("MissedSignals_timer"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MapZoom_Value")))
                    {
                        ConfigurationHelper.MapZoom_Value = Convert.ToDouble(GetMobileDetails.ReadTempField("MapZoom_Value"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MinAndroidSupport")))
                    {
                        ConfigurationHelper.MinAndroidSupport = GetMobileDetails.ReadTempField("MinAndroidSupport");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("StartLocValidation")))
                    {
                        ConfigurationHelper.Is_Trip_Start_Validation_Enabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("StartLocValidation"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MessageVer")))
                    {
                        ConfigurationHelper.message_version = GetMobileDetails.ReadTempField("MessageVer");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Message")))
                    {
                        ConfigurationHelper.DisplayMessage = GetMobileDetails.ReadTempField("Message");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("serverIp")))
                    {
                        ConfigurationHelper.Server_IP = GetMobileDetails.ReadTempField("serverIp");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("serverPort1")))
                    {
                        ConfigurationHelper.Server_Port1 = Convert.ToInt32(GetMobileDetails.ReadTempField("serverPort1"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("serverPort2")))
                    {
                        ConfigurationHelper.Server_Port2 = Convert.ToInt32(GetMobileDetails.ReadTempField("serverPort2"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("serverPort3")))
                    {
                        ConfigurationHelper.Server_Port3 = Convert.ToInt32(GetMobileDetails.ReadTempField("serverPort3"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("serverPort4")))
                    {
                        ConfigurationHelper.Server_Port4 = Convert.ToInt32(GetMobileDetails.ReadTempField("serverPort4"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsOverSpeedEnabled")))
                    {
                        ConfigurationHelper.IsOverSpeedEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsOverSpeedEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsGPSSignals_Pushing")))
                    {
                        ConfigurationHelper.IsGPSSignals_Pushing = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsGPSSignals_Pushing"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsEmergencyWindow")))
                    {
                        ConfigurationHelper.IsEmergencyWindow = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsEmergencyWindow"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("distanceAroundNight")))
                    {
                        ConfigurationHelper.DistanceRangeNight = Convert.ToDouble(GetMobileDetails.ReadTempField("distanceAroundNight"));
                    }
                    // distance_starttime_AM and distance_endtime_PM are "hours,minutes" strings
                    // such as "6,30". ConvertStringIntoValues turns them into the hour and minute
                    // fields that GetDistanceRadius uses.
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("distance_starttime_AM")))
                    {
                        ConfigurationHelper.distance_starttime_AM = GetMobileDetails.ReadTempField("distance_starttime_AM");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("distance_endtime_PM")))
                    {
                        ConfigurationHelper.distance_endtime_PM = GetMobileDetails.ReadTempField("distance_endtime_PM");
                    }
                    // The city lists are kept here as comma-separated text; SetWithinRangeCityWise
                    // matches them against Driver_CityID later.
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Checkin_OutRangeEnabledCities")))
                    {
                        ConfigurationHelper.Checkin_OutRangeEnabledCities = GetMobileDetails.ReadTempField("Checkin_OutRangeEnabledCities");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MaxSpeedAllowedinkms")))
                    {
                        ConfigurationHelper.max_speed_range = Convert.ToDouble(GetMobileDetails.ReadTempField("MaxSpeedAllowedinkms"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("NoShowWithinRangeEnabledCities")))
                    {
                        ConfigurationHelper.NoShowWithinRangeEnabledCities = GetMobileDetails.ReadTempField("NoShowWithinRangeEnabledCities");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("RoundtripEscortchk")))
                    {
                        ConfigurationHelper.RoundtripEscortchk = Convert.ToBoolean(GetMobileDetails.ReadTempField("RoundtripEscortchk"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsAutoEndPopupEnabled")))
                    {
                        ConfigurationHelper.IsAutoEndPopupEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsAutoEndPopupEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsGeofenceEnabled")))
                    {
                        ConfigurationHelper.Is_Geofence_Enabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsGeofenceEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("geofence_Records_Push_Count")))
                    {
                        ConfigurationHelper.geofencepushcount = Convert.ToInt32(GetMobileDetails.ReadTempField("geofence_Records_Push_Count"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Geofence_Pusher_Timer")))
                    {
                        ConfigurationHelper.Geofence_Pusher_Timer = Convert.ToInt32(GetMobileDetails.ReadTempField("Geofence_Pusher_Timer"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Geofence_Dequeue_Timer")))
                    {
                        ConfigurationHelper.Geofence_Dequeue_Timer = Convert.ToInt32(GetMobileDetails.ReadTempField("Geofence_Dequeue_Timer"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("OverSpeedPushCount")))
                    {
                        ConfigurationHelper.OverSpeedPushCount = Convert.ToInt32(GetMobileDetails.ReadTempField("OverSpeedPushCount"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("OverSpeed_Pusher_Timer")))
                    {
                        ConfigurationHelper.OverSpeed_Pusher_Timer = Convert.ToInt32(GetMobileDetails.ReadTempField("OverSpeed_Pusher_Timer"));
                    }
                    // Speed_Start_AM and Speed_Start_PM are "hours,minutes" strings that bound the
                    // AM speed window. Speed_AM_Value and Speed_PM_Value hold "info,warn,critical"
                    // thresholds such as "40,60,80", which ConvertOverSpeedStringIntoValues
                    // splits.
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Speed_Start_AM")))
                    {
                        ConfigurationHelper.Speed_Start_AM = GetMobileDetails.ReadTempField("Speed_Start_AM");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Speed_Start_PM")))
                    {
                        ConfigurationHelper.Speed_Start_PM = GetMobileDetails.ReadTempField("Speed_Start_PM");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Speed_AM_Value")))
                    {
                        ConfigurationHelper.Speed_AM_Value = GetMobileDetails.ReadTempField("Speed_AM_Value");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("Speed_PM_Value")))
                    {
                        ConfigurationHelper.Speed_PM_Value = GetMobileDetails.ReadTempField("Speed_PM_Value");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPSMissed_Push_Count")))
                    {
                        ConfigurationHelper.GPSMissed_Push_Count = Convert.ToInt32(GetMobileDetails.ReadTempField("GPSMissed_Push_Count"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsPanicEnabled")))
                    {
                        ConfigurationHelper.Is_Panic_Enabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsPanicEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("SMSPanicNumber")))
                    {
                        ConfigurationHelper.Panic_Number = GetMobileDetails.ReadTempField("SMSPanicNumber");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsDeviceTimeEnabled")))
                    {
                        ConfigurationHelper.IsDeviceTimeEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsDeviceTimeEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsTollCountEnabled")))
                    {
                        ConfigurationHelper.IsTollCountEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsTollCountEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPS_Facilities_Enabled")))
                    {
                        ConfigurationHelper.IsGPSPusherViaAPIEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("GPS_Facilities_Enabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("AllowMissedSignalsViaAPI")))
                    {
                        ConfigurationHelper.AllowMissedSignalsViaAPI = Convert.ToBoolean(GetMobileDetails.ReadTempField("AllowMissedSignalsViaAPI"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsAsyncGPSEnabled")))
                    {
                        ConfigurationHelper.IsAsyncGPSEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsAsyncGPSEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPS_PushTimer_viaAPI")))
                    {
                        ConfigurationHelper.GPSPushTimerviaAPI = Convert.ToInt32(GetMobileDetails.ReadTempField("GPS_PushTimer_viaAPI"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPSViaAPI_PushCount")))
                    {
                        ConfigurationHelper.GPSPushCountViaAPI = Convert.ToInt32(GetMobileDetails.ReadTempField("GPSViaAPI_PushCount"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsCheckinOutSquenceWise")))
                    {
                        ConfigurationHelper.IsCheckinoutSequenceWise = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsCheckinOutSquenceWise"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("acc1")))
                    {
                        ConfigurationHelper.speed_accuracy1 = Convert.ToInt32(GetMobileDetails.ReadTempField("acc1"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("acc2")))
                    {
                        ConfigurationHelper.speed_accuracy2 = Convert.ToInt32(GetMobileDetails.ReadTempField("acc2"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("acc3")))
                    {
                        ConfigurationHelper.speed_accuracy3 = Convert.ToInt32(GetMobileDetails.ReadTempField("acc3"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("subtractSpeed1")))
                    {
                        ConfigurationHelper.speed_subtract1 = Convert.ToInt32(GetMobileDetails.ReadTempField("subtractSpeed1"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("subtractSpeed2")))
                    {
                        ConfigurationHelper.speed_subtract2 = Convert.ToInt32(GetMobileDetails.ReadTempField("subtractSpeed2"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("subtractSpeed3")))
                    {
                        ConfigurationHelper.speed_subtract3 = Convert.ToInt32(GetMobileDetails.ReadTempField("subtractSpeed3"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsSpeedSubtractEnabled")))
                    {
                        ConfigurationHelper.IsSpeedSubtractEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsSpeedSubtractEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("PanicReason")))
                    {
                        ConfigurationHelper.PanicReason = GetMobileDetails.ReadTempField("PanicReason");
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsGoogleSpeedEnabled")))
                    {
                        ConfigurationHelper.IsGoogleSpeedEnabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsGoogleSpeedEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("IsDeviationPanicEnabled")))
                    {
                        ConfigurationHelper.Is_DeviationPanic_Enabled = Convert.ToBoolean(GetMobileDetails.ReadTempField("IsDeviationPanicEnabled"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("DeviationPanicAccuracy")))
                    {
                        ConfigurationHelper.DeviationPanic_Accuracy = Convert.ToInt32(GetMobileDetails.ReadTempField("DeviationPanicAccuracy"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("DeviationPanicTimer")))
                    {
                        ConfigurationHelper.DeviationPanic_Timer = Convert.ToInt32(GetMobileDetails.ReadTempField("DeviationPanicTimer"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("DeviationPanicKMS")))
                    {
                        ConfigurationHelper.DeviationPanic_KMS = Convert.ToInt32(GetMobileDetails.ReadTempField("DeviationPanicKMS"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("DeviationSignalsCount")))
                    {
                        ConfigurationHelper.DeviationSignalsCount = Convert.ToInt32(GetMobileDetails.ReadTempField("DeviationSignalsCount"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("DeviationTriggerInMinutes")))
                    {
                        ConfigurationHelper.DeviationTriggerInMinutes = Convert.ToInt32(GetMobileDetails.ReadTempField("DeviationTriggerInMinutes"));
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPS_Interval_Sec")))
                    {
                        // Seconds in the temp file; the location requests take milliseconds.
                        ConfigurationHelper.GPS_Interval_Sec = Convert.ToInt64(GetMobileDetails.ReadTempField("GPS_Interval_Sec")) * 1000;
                    }
                    if (!string.IsNullOrEmpty(GetMobileDetails.ReadTempField("GPS_CurrLoc_Accuracy")))
                    {
                        ConfigurationHelper.GPS_CurrLoc_Accuracy = Convert.ToDouble(GetMobileDetails.ReadTempField("GPS_CurrLoc_Accuracy"));
                    }

                    //to proceed convation
                    ConvertStringIntoValues();
                    // ConvertOverSpeedStringIntoValues has no guard of its own, so a null Speed_*
                    // string throws here. The catch below swallows it after the distance window
                    // has already been parsed.
                    ConvertOverSpeedStringIntoValues();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Resolves IReadPhoneDetailsService through the Xamarin.Forms DependencyService on every
        /// call. SetAuthenticatePostObject and SetConfigValInStaticVars both gate their temp-file
        /// reads on this result.
        /// </summary>
        public static bool IsTempFileExist()
        {
            return DependencyService.Get<BribeRia.Interfaces.IReadPhoneDetailsService>().IsTempFileExist();
        }

        /// <summary>
        /// Parses both strings with Convert.ToDateTime using the current culture, and a malformed
        /// string throws out of the method. Returns true when the two times differ by more than
        /// AppDateTimeSLAinMinutes in either direction: with an SLA of 5, gaps of 3 or 5 minutes
        /// give false and 7 minutes gives true.
        /// </summary>
        public static bool isDatetimeChanged(string Systemdt, string currdt)
        {
            var deviceTime = Convert.ToDateTime(Systemdt);
            var ServerTime = Convert.ToDateTime(currdt);

            var difference = deviceTime - ServerTime;
            if (Math.Abs(difference.TotalMinutes) <= ConfigurationHelper.AppDateTimeSLAinMinutes)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the absolute difference in hours, so argument order does not matter. The limit is
        /// inclusive: with expiryinHours 24, exactly 24 hours apart counts as expired and 23.5
        /// hours does not. An expiry of 0 or less marks every entry as expired.
        /// </summary>
        public static bool isGeofenceEntryExpired(string Systemdt, string currdt , int expiryinHours)
        {
            var deviceTime = Convert.ToDateTime(Systemdt);
            var ServerTime = Convert.ToDateTime(currdt);

            var difference = deviceTime - ServerTime;
            if (Math.Abs(difference.TotalHours) >= expiryinHours)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when the absolute gap is at least ConfiguredMinutes and under 240
        /// minutes. With 10 configured, 5 minutes gives false, 15 and 239.9 give true, and 240
        /// gives false. With ConfiguredMinutes at 240 or more, no gap can satisfy both bounds.
        /// </summary>
        public static bool isDeviationPanicAllowed(string Systemdt, string currdt, int ConfiguredMinutes)
        {
            var deviceTime = Convert.ToDateTime(Systemdt);
            var ServerTime = Convert.ToDateTime(currdt);

            var difference = deviceTime - ServerTime;
            double minutes = difference.TotalMinutes;
            if (Math.Abs(minutes) >= ConfiguredMinutes && Math.Abs(minutes) < 240)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Returns true when the two times lie within ConfiguredSeconds of each other in either
        /// direction, limit included: with 30, a gap of 30 seconds passes and 31 fails. Strings
        /// that Convert.ToDateTime cannot parse throw.
        /// </summary>
        public static bool isDeviationSignalsProper(string Systemdt, string currsignaltime, int ConfiguredSeconds)
        {
            var deviceTime = Convert.ToDateTime(Systemdt);
            var ServerTime = Convert.ToDateTime(currsignaltime);

            var difference = deviceTime - ServerTime;
            if (Math.Abs(difference.TotalSeconds) <= ConfiguredSeconds)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Parses both strings with Convert.ToDateTime and compares calendar dates only, so 23:59
        /// and 00:01 of the next day count as expired although they are two minutes apart.
        /// </summary>
        public static bool isSpeedEntryExpired(string Systemdt, string currdt)
        {
            //coz if date got dif then speed threshold set might be wrong. If next day it can't be considered
            var deviceTime = Convert.ToDateTime(Systemdt);
            var ServerTime = Convert.ToDateTime(currdt);

            // Only another day counts: entries of the same day, whatever their times, stay valid.
            if (deviceTime.Date != ServerTime.Date)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Swallows any exception from ConvertTimeIntoValues, including the one thrown when
        /// distance_starttime_AM or distance_endtime_PM is null, because their Split calls sit
        /// outside that method's try blocks.
        /// </summary>
        static void ConvertStringIntoValues()
        {
            try
            {
                ConvertTimeIntoValues();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs the check-in/out match before the no-show match. Each match can only set its flag
        /// to true; nothing here resets IsWithinLatLngEnabled or IsWithinLatLngEnabledForNoShow, so
        /// changing Driver_CityID keeps an earlier true. Driver_CityID has to be set before this is
        /// called.
        /// </summary>
        public static void SetWithinRangeCityWise()
        {
            try
            {
                ConvertCityAndSetWithinRangeForCheckinOut();
                ConvertCityAndSetWithinRangeForNoShow();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Splits the list on commas and compares each entry with Driver_CityID, so "3,7,12" with
        /// city 7 sets the flag. With Driver_CityID 0, short-circuiting skips the conversion and
        /// nothing matches. Convert.ToInt32 allows surrounding spaces, so "3, 7" also works. An
        /// empty or non-numeric entry, as in "3,,7", throws and ends the loop there, leaving later
        /// entries unchecked.
        /// </summary>
        static void ConvertCityAndSetWithinRangeForNoShow()
        {
            if (string.IsNullOrEmpty(ConfigurationHelper.NoShowWithinRangeEnabledCities))
            {
                return;
            }

            try
            {
                var cities = ConfigurationHelper.NoShowWithinRangeEnabledCities.Split(',');
                foreach (string city in cities)
                {
                    if (ConfigurationHelper.Driver_CityID != 0 && Convert.ToInt32(city) == ConfigurationHelper.Driver_CityID)
                    {
                        ConfigurationHelper.IsWithinLatLngEnabledForNoShow = true;
                    }
                }
            }
            catch
            { 
                //exception in convrsion
            }
        }

        /// <summary>
        /// Follows the same parsing and matching rules as the no-show variant but writes
        /// IsWithinLatLngEnabled instead. It is public, so it can also be called on its own.
        /// </summary>
        public static void ConvertCityAndSetWithinRangeForCheckinOut()
        {
            if (string.IsNullOrEmpty(ConfigurationHelper.Checkin_OutRangeEnabledCities))
            {
                return;
            }

            try
            {
                var cities = ConfigurationHelper.Checkin_OutRangeEnabledCities.Split(',');
                foreach (string city in cities)
                {
                    if (ConfigurationHelper.Driver_CityID != 0 && Convert.ToInt32(city) == ConfigurationHelper.Driver_CityID)
                    {
                        ConfigurationHelper.IsWithinLatLngEnabled = true;
                    }
                }
            }
            catch
            {
                //exception in convrsion
            }
        }

        /// <summary>
        /// Turns the "hours,minutes" strings into the four distance window fields. Each part has
        /// its own try, so a missing or bad part leaves only that field at its old value. "6" sets
        /// the start hour and keeps the old minutes, "6,x" does the same, and any parts after the
        /// second are ignored.
        /// </summary>
        static void ConvertTimeIntoValues()
        {
            var arrStartAm = ConfigurationHelper.distance_starttime_AM.Split(',');
            var arrEndPm = ConfigurationHelper.distance_endtime_PM.Split(',');
            try
            {
                if (arrStartAm[0] != null)
                {
                    ConfigurationHelper.distance_starttime_Hours = Convert.ToInt32(arrStartAm[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrStartAm[1] != null)
                {
                    ConfigurationHelper.distance_starttime_Minutes = Convert.ToInt32(arrStartAm[1]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrEndPm[0] != null)
                {
                    ConfigurationHelper.distance_endtime_Hours = Convert.ToInt32(arrEndPm[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrEndPm[1] != null)
                {
                    ConfigurationHelper.distance_endtime_Minutes = Convert.ToInt32(arrEndPm[1]);
                }
            }
            catch
            {

            }
        }
        
        /// <summary>
        /// Applies the same per-part parsing to the speed window, where Speed_Start_AM fills the
        /// start fields and Speed_Start_PM the end fields, and then to the threshold lists, where
        /// part 0 is info, 1 is warn and 2 is critical. "40,60" updates info and warn and keeps the
        /// old critical value. Decimals are parsed with the current culture.
        /// </summary>
        public static void ConvertOverSpeedStringIntoValues()
        {
            var arrStartAm = ConfigurationHelper.Speed_Start_AM.Split(',');
            var arrEndPm = ConfigurationHelper.Speed_Start_PM.Split(',');
            try
            {
                if (arrStartAm[0] != null)
                {
                    ConfigurationHelper.speed_starttime_Hours = Convert.ToInt32(arrStartAm[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrStartAm[1] != null)
                {
                    ConfigurationHelper.speed_starttime_Minutes = Convert.ToInt32(arrStartAm[1]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrEndPm[0] != null)
                {
                    ConfigurationHelper.speed_endtime_Hours = Convert.ToInt32(arrEndPm[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrEndPm[1] != null)
                {
                    ConfigurationHelper.speed_endtime_Minutes = Convert.ToInt32(arrEndPm[1]);
                }
            }
            catch
            {

            }
            // These Split calls run after the window parsing. A null Speed_AM_Value or
            // Speed_PM_Value throws here, leaving the window fields updated but the speeds
            // unchanged.
            var arrAMSpeed = ConfigurationHelper.Speed_AM_Value.Split(',');
            var arrPMSpeed = ConfigurationHelper.Speed_PM_Value.Split(',');
            try
            {
                if (arrAMSpeed[0] != null)
                {
                    ConfigurationHelper.speed_Info_AMValue = Convert.ToDecimal(arrAMSpeed[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrAMSpeed[1] != null)
                {
                    ConfigurationHelper.speed_Warn_AMValue = Convert.ToDecimal(arrAMSpeed[1]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrAMSpeed[2] != null)
                {
                    ConfigurationHelper.speed_Critical_AMValue = Convert.ToDecimal(arrAMSpeed[2]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrPMSpeed[0] != null)
                {
                    ConfigurationHelper.speed_Info_PMValue = Convert.ToDecimal(arrPMSpeed[0]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrPMSpeed[1] != null)
                {
                    ConfigurationHelper.speed_Warn_PMValue = Convert.ToDecimal(arrPMSpeed[1]);
                }
            }
            catch
            {

            }
            try
            {
                if (arrPMSpeed[2] != null)
                {
                    ConfigurationHelper.speed_Critical_PMValue = Convert.ToDecimal(arrPMSpeed[2]);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Parses a SpeedList record's window strings into its hour and minute fields, and copies
        /// the window and its AM/PM speeds into ConfigurationHelper, so the last record processed
        /// decides the global window. A part that fails to parse takes the current global value
        /// instead, which keeps obj and ConfigurationHelper equal. A null StartAM or StartPM throws
        /// before any try. The same obj is returned.
        /// </summary>
        public static SpeedList ConvertOverSpeedStringIntoObj(SpeedList obj)
        {
            var arrStartAm = obj.StartAM.Split(',');
            var arrEndPm = obj.StartPM.Split(',');
            try
            {
                if (arrStartAm[0] != null)
                {
                    obj.StartAMHours = Convert.ToInt32(arrStartAm[0]);
                    ConfigurationHelper.speed_starttime_Hours = obj.StartAMHours;
                }
            }
            catch
            {
                obj.StartAMHours = ConfigurationHelper.speed_starttime_Hours;
            }
            try
            {
                if (arrStartAm[1] != null)
                {
                    obj.StartAMMinutes = Convert.ToInt32(arrStartAm[1]);
                    ConfigurationHelper.speed_starttime_Minutes = obj.StartAMMinutes;
                }
            }
            catch
            {
                obj.StartAMMinutes = ConfigurationHelper.speed_starttime_Minutes;
            }
            try
            {
                if (arrEndPm[0] != null)
                {
                    obj.StartPMHours = Convert.ToInt32(arrEndPm[0]);
                    ConfigurationHelper.speed_endtime_Hours = obj.StartPMHours;
                }
            }
            catch
            {
                obj.StartPMHours = ConfigurationHelper.speed_endtime_Hours;
            }
            try
            {
                if (arrEndPm[1] != null)
                {
                    obj.StartPMMinutes = Convert.ToInt32(arrEndPm[1]);
                    ConfigurationHelper.speed_endtime_Minutes = obj.StartPMMinutes;
                }
            }
            catch
            {
                obj.StartPMMinutes = ConfigurationHelper.speed_endtime_Minutes;
            }
            // The speeds go to the level named by SpeedType, and a record of any other type
            // changes only the window. AMSpeed and PMSpeed are copied as they are, without
            // parsing.
            if (obj.SpeedType == Constants.speed_Type_Info)
            {
                ConfigurationHelper.speed_Info_AMValue = obj.AMSpeed;
                ConfigurationHelper.speed_Info_PMValue = obj.PMSpeed;
            }
            else if (obj.SpeedType == Constants.speed_Type_Warn)
            {
                ConfigurationHelper.speed_Warn_AMValue = obj.AMSpeed;
                ConfigurationHelper.speed_Warn_PMValue = obj.PMSpeed;
            }
            else if (obj.SpeedType == Constants.speed_Type_Critical)
            {
                ConfigurationHelper.speed_Critical_AMValue = obj.AMSpeed;
                ConfigurationHelper.speed_Critical_PMValue = obj.PMSpeed;
            }
            return obj;
        }

        /// <summary>
        /// Starts one background task and returns at once without waiting for it. Inside the task
        /// the six updates run one after another in a fixed order, each in its own try, so a
        /// failure shows its message and the next update still runs. The arguments are the server's
        /// current versions, and each update compares its own against the version it last stored.
        /// </summary>
        public static void validateAndDownloadConfigurations(double dBGeoZoneVersion, double dBPortVersion, double dBSpeedVersion, double dBDeviationRadiusVer, double dBGpsFacilitiesVer, double dBStartEndRangefacilitywiseVer)
        {
            Task.Run(() =>
            {
                try
                {
                   //to prepare geofence list
                   UpdateGeofenceList(dBGeoZoneVersion);
                }
                catch(Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }

                try
                {
                    //to prepare ports list
                    UpdatePortsList(dBPortVersion);
                }
                catch (Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }

                try
                {
                    //to prepare speed list
                    UpdateSpeedList(dBSpeedVersion);
                }
                catch (Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }

                try
                {
                    UpdateDeviationRadius(dBDeviationRadiusVer);
                }
                catch (Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }

                try
                {
                    /////for the gps facilities 
                    UpdateNewlyAddedGPSFacilities(dBGpsFacilitiesVer);
                }
                catch (Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }

                try
                {
                    /////for the start end radius gps facilities 
                    UpdateNewlyAddedRadiusforStartEnd(dBStartEndRangefacilitywiseVer);
                }
                catch (Exception ex)
                {
                    DependencyServicesHelper.ShowMessage(ex.Message);
                }
            });
        }

        /// <summary>
        /// Uses the pattern shared by the Update methods here. It loads the version stored under a
        /// memory key and downloads only when the server version is strictly greater: stored 3 with
        /// server 4 downloads, while 4 with 4 skips. It then replaces the table and stores the new
        /// version only when the row count read back equals the downloaded count. A mismatch leaves
        /// the version behind, so the next call tries again.
        /// </summary>
        public static void UpdateNewlyAddedRadiusforStartEnd(double dBStartEndRangefacilitywiseVer)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("STARTEND_VERSION");
            // An empty stored field keeps the version already in ConfigurationHelper, while a
            // non-numeric one throws and the exception leaves the method.
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.StartEndRadiusfacilitywise_version = Convert.ToDouble(field);
            }

            if (dBStartEndRangefacilitywiseVer > ConfigurationHelper.StartEndRadiusfacilitywise_version)
            {
                //to invoke start end range facilities
                string jsonResponseStartEndFacilities = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_StartEndFacilitywiseRadius, out jsonResponseStartEndFacilities))
                {
                    if (jsonResponseStartEndFacilities != null)
                    {
                        var facilityStartEnd = helper.GetStartEndFacilitiesListFromService(jsonResponseStartEndFacilities);
                        if (facilityStartEnd != null)
                        {
                            // The old rows are deleted before the new ones are saved, and saving
                            // is skipped for an empty list. An empty download still passes the
                            // count check, since 0 equals 0, so it advances the version and leaves
                            // the table empty.
                            App.Database.DeleteStartEndRangeFacilitiesData();
                            if (facilityStartEnd.Count > 0)
                            {
                                App.Database.SaveStartEndRangeFacilitiesItem(facilityStartEnd);
                            }
                            if (App.Database.GetStrEndRangeFacilitiesCount() == facilityStartEnd.Count)
                            {
                                ConfigurationHelper.StartEndRadiusfacilitywise_version = dBStartEndRangefacilitywiseVer;
                                DependencyServicesHelper.SetFieldInMemory("STARTEND_VERSION", ConfigurationHelper.StartEndRadiusfacilitywise_version.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same download rule as UpdateNewlyAddedRadiusforStartEnd to the GPS
        /// facilities table under its own version key. Afterwards, whether or not anything was
        /// downloaded, the start and end radii are reread from the database.
        /// </summary>
        public static void UpdateNewlyAddedGPSFacilities(double dBGpsFacilitiesVer)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("GPSFACILITIES_VERSION");
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.gpsFacilities_version = Convert.ToDouble(field);
            }

            if (dBGpsFacilitiesVer > ConfigurationHelper.gpsFacilities_version)
            {
                //to invoke gps facilities 
                string jsonResponseGPSFacilities = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_GPSFacilities, out jsonResponseGPSFacilities))
                {
                    if (jsonResponseGPSFacilities != null)
                    {
                        var gpsFacilitiesList = helper.GetGPSFacilitiesListFromService(jsonResponseGPSFacilities);
                        if (gpsFacilitiesList != null)
                        {
                            App.Database.DeleteGPSFacilitiesData();
                            if (gpsFacilitiesList.Count > 0)
                            {
                                App.Database.SaveGPSFacilitiesItem(gpsFacilitiesList);
                            }
                            if (App.Database.GetGPSFacilitiesCount() == gpsFacilitiesList.Count)
                            {
                                ConfigurationHelper.gpsFacilities_version = dBGpsFacilitiesVer;
                                //to maintain version
                                DependencyServicesHelper.SetFieldInMemory("GPSFACILITIES_VERSION", ConfigurationHelper.gpsFacilities_version.ToString());
                            }
                        }
                    }
                }
            }

            //to prepare start and end radius
            DistanceRangeStart = App.Database.GetRangeforStart();
            // A database value of 0 keeps the current StartRadiusRange or EndRadiusRange, so a
            // value from the temp file stays in effect until the table yields a non-zero range.
            DistanceRangeEnd = App.Database.GetRangeforEnd();
            ConfigurationHelper.StartRadiusRange = DistanceRangeStart != 0 ? DistanceRangeStart : ConfigurationHelper.StartRadiusRange;
            ConfigurationHelper.EndRadiusRange = DistanceRangeEnd != 0 ? DistanceRangeEnd : ConfigurationHelper.EndRadiusRange;
        }

        /// <summary>
        /// Applies the same download rule to the deviation radius table. The day and night radii
        /// reread afterwards feed GetDistanceRadius: a non-zero database value replaces
        /// DistanceRange or DistanceRangeNight, and 0 keeps the current one.
        /// </summary>
        public static void UpdateDeviationRadius(double dBDeviationRadiusVer)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("DEVIATION_VERSION");
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.DeviationRadius_version = Convert.ToDouble(field);
            }

            if (dBDeviationRadiusVer > ConfigurationHelper.DeviationRadius_version)
            {
                //to invoke deviation radius values
                string jsonResponseDeviationRadius = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_DeviationRadius, out jsonResponseDeviationRadius))
                {
                    if (jsonResponseDeviationRadius != null)
                    {
                        var deviationradiuslist = helper.GetDeviationRadiusListFromService(jsonResponseDeviationRadius);
                        if (deviationradiuslist != null)
                        {
                            App.Database.DeleteDeviationRadiusData();
                            if (deviationradiuslist.Count > 0)
                            {
                                App.Database.SaveDeviationRadiusItem(deviationradiuslist);
                            }
                            if (App.Database.GetDeviationRadiusCount() == deviationradiuslist.Count)
                            {
                                ConfigurationHelper.DeviationRadius_version = dBDeviationRadiusVer;
                                //to maintain version
                                DependencyServicesHelper.SetFieldInMemory("DEVIATION_VERSION", ConfigurationHelper.DeviationRadius_version.ToString());
                            }
                        }
                    }
                }
            }
            //to prepare day and night distance radius
            DistanceArroundDay = App.Database.GetDistanceRadiusDay();
            DistanceArroundNight = App.Database.GetDistanceRadiusNight();
            ConfigurationHelper.DistanceRange = DistanceArroundDay != 0 ? DistanceArroundDay : ConfigurationHelper.DistanceRange;
            ConfigurationHelper.DistanceRangeNight = DistanceArroundNight != 0 ? DistanceArroundNight : ConfigurationHelper.DistanceRangeNight;
        }

        /// <summary>
        /// Applies the same version rule to geofence zones, with two differences. An empty list is
        /// still passed to SaveGeofenceListItem, and after a successful count check location
        /// updates are started with the stored mobile number, or "NA" when none is stored.
        /// </summary>
        public static void UpdateGeofenceList(double dBGeoZoneVersion)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("GEOFENCE_VERSION");
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.geoZone_version = Convert.ToDouble(field);
            }

            if (dBGeoZoneVersion > ConfigurationHelper.geoZone_version)
            {
                //to invoke geofence records
                string jsonResponseGeofence = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_Geofence, out jsonResponseGeofence))
                {
                    if (jsonResponseGeofence != null)
                    {
                        var geofencelist = helper.GetGeofenceListFromService(jsonResponseGeofence);
                        if (geofencelist != null)
                        {
                            App.Database.DeleteGeofenceRecords();
                            App.Database.SaveGeofenceListItem(geofencelist);
                            if (App.Database.GetGeofenceZonesCount() == geofencelist.Count)
                            {
                                ConfigurationHelper.geoZone_version = dBGeoZoneVersion;
                                //to maintain version
                                DependencyServicesHelper.SetFieldInMemory("GEOFENCE_VERSION", ConfigurationHelper.geoZone_version.ToString());
                                
                                //to invoke location
                                try
                                {
                                    // A failure to start location updates does not undo the
                                    // version just stored; it is logged through
                                    // ExceptionLogService on a separate task.
                                    DependencyServicesHelper.StartLocationUpdates(string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MobileNo")) ? "NA" : GetMobileDetails.ReadTempField("MobileNo"), string.Empty ,false, true);
                                }
                                catch (Exception e)
                                {
                                    Task.Run(() =>
                                    {
                                        helper.ExceptionLogService(e);
                                    });
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same version rule to the server port list. It only stores the list and does
        /// not itself change any ConfigurationHelper port fields.
        /// </summary>
        public static void UpdatePortsList(double dBPortVersion)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("SERVERPORT_VERSION");
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.serverPort_version = Convert.ToDouble(field);
            }

            if (dBPortVersion > ConfigurationHelper.serverPort_version)
            {
                //to invoke server port values
                string jsonResponsePorts = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_Ports, out jsonResponsePorts))
                {
                    if (jsonResponsePorts != null)
                    {
                        var serverPortList = helper.GetServerPortsListFromService(jsonResponsePorts);
                        if (serverPortList != null)
                        {
                            App.Database.DeleteServerPortData();
                            App.Database.SavePortListItem(serverPortList);
                            if (App.Database.GetServerPortsCount() == serverPortList.Count)
                            {
                                ConfigurationHelper.serverPort_version = dBPortVersion;
                                //to maintain version
                                DependencyServicesHelper.SetFieldInMemory("SERVERPORT_VERSION", ConfigurationHelper.serverPort_version.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same version rule, except that an empty or missing speed list changes
        /// nothing, so the old rows and version stay. After the check, GetAllSpeedItems is called
        /// every time, whether or not a download happened, and any exception from it is ignored.
        /// </summary>
        public static void UpdateSpeedList(double dBSpeedVersion)
        {
            var field = DependencyServicesHelper.GetFieldInMemory("SPEED_VERSION");
            if (!string.IsNullOrEmpty(field))
            {
                ConfigurationHelper.serverSpeed_version = Convert.ToDouble(field);
            }

            if (dBSpeedVersion > ConfigurationHelper.serverSpeed_version)
            {
                //to invoke speed records
                string jsonResponseSpeed = string.Empty;
                if (helper.GetJsonFromService("/988-SP1/restservices/rest/MasterReasons/" + Constants.List_Speed, out jsonResponseSpeed))
                {
                    if (jsonResponseSpeed != null)
                    {
                        var serverSpeedList = helper.GetServerSpeedListFromService(jsonResponseSpeed);
                        if (serverSpeedList != null && serverSpeedList.Count() > 0)
                        {
                            App.Database.DeleteServerSpeedData();
                            App.Database.SaveSpeedListItem(serverSpeedList);
                            if (App.Database.GetServerSpeedCount() == serverSpeedList.Count)
                            {
                                ConfigurationHelper.serverSpeed_version = dBSpeedVersion;
                                //to maintain version
                                DependencyServicesHelper.SetFieldInMemory("SPEED_VERSION", ConfigurationHelper.serverSpeed_version.ToString());
                            }
                        }
                    }
                }
            }

            //to prepare all speed 
            try
            {
                App.Database.GetAllSpeedItems();
            }
            catch
            {

            }
        }

        /// <summary>
        /// The rules apply in order: an empty memory number gives false, then an empty stored
        /// number gives true, and otherwise the numbers must match exactly. For example, ("", "98")
        /// gives true, ("98", "") false, ("98", "99") false and ("98", "98") true. The comparison
        /// is ordinal, so any difference in formatting counts as a mismatch.
        /// </summary>
        public static bool Comparevalues(string configStoredMobileNumber, string memoryMobileNumber)
        {
            if (string.IsNullOrEmpty(memoryMobileNumber))
            {
                return false;
            }
            else if (string.IsNullOrEmpty(configStoredMobileNumber))
            {
                return true;
            }
            else if (!string.IsNullOrEmpty(memoryMobileNumber) && configStoredMobileNumber != memoryMobileNumber)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns true only when a time is stored and, by isGeofenceEntryExpired, lies less than
        /// expiryInHours from the current time. With 24 hours, a time stored 10 hours ago gives
        /// true, one stored 24 hours ago gives false, and no stored time gives false.
        /// </summary>
        public static bool CompareTimevalues(string currentDeviceTime, string StoredMemeoryTime , int expiryInHours)
        {
            if (string.IsNullOrEmpty(StoredMemeoryTime))
            {
                return false;
            }
            else if (isGeofenceEntryExpired(StoredMemeoryTime, currentDeviceTime, expiryInHours))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the opposite of isDeviationPanicAllowed for a stored time. An empty stored time
        /// gives false, a gap from diffMinutes up to but not including 240 minutes gives false, and
        /// any other gap gives true. With 10 minutes, a 3-minute gap gives true, 30 gives false and
        /// 300 gives true.
        /// </summary>
        public static bool CompareDeviationTime(string StoredDeviationMemoryTime, string currentDeviceTime, int diffMinutes)
        {
            if (string.IsNullOrEmpty(StoredDeviationMemoryTime))
            {
                return false;
            }
            else if (isDeviationPanicAllowed(StoredDeviationMemoryTime, currentDeviceTime, diffMinutes))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the first active geofence zone whose name exactly equals the entry's FacilityName.
        /// It writes the distance from the entry's position to that zone's coordinates, and the
        /// zone's FacilityID, into the entry itself, which is also returned. The distance is the
        /// raw CalculateDistance value, not divided as in the validators. With no zones, no
        /// matching name or an empty FacilityName the entry comes back unchanged; any exception
        /// returns null, so callers must check for it.
        /// </summary>
        public static GeofenceEntries setAndGetFacilityIDAndDistanceBetween(GeofenceEntries entry)
        {
            try
            {
                if (App.Database.GetGeofenceZonesCountfromObj() > 0)
                {
                    // The zones are read once before the loop, and break stops at the first match,
                    // so when names repeat the earliest zone in this list is used.
                    var geoActiveZoneList = App.Database.GetAllGeofenceItemsfromObj().ToList();
                    Android.Locations.Location currLocation = new Android.Locations.Location("");
                    currLocation.Latitude = entry.Latitude;
                    currLocation.Longitude = entry.Longitude;

                    foreach (var zoneEntry in geoActiveZoneList)
                    {
                        if (!string.IsNullOrEmpty(zoneEntry.GeofenceName) && !string.IsNullOrEmpty(entry.FacilityName) && zoneEntry.GeofenceName == entry.FacilityName)
                        {
                            Android.Locations.Location geoLocation = new Android.Locations.Location("");
                            geoLocation.Latitude = zoneEntry.Latitude;
                            geoLocation.Longitude = zoneEntry.Longitude;
                            entry.DistanceRange = DependencyServicesHelper.CalculateDistance(currLocation, geoLocation);
                            entry.FacilityID = zoneEntry.FacilityID;
                            break;
                        }
                    }
                }
                return entry;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

}
