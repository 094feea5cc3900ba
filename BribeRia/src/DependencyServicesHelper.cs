/*
 * Gives shared code one static entry point to platform services. These cover calls, location
 * tracking, trip distance, toasts, a key/value memory store, string compression and thread checks.
 * Each method resolves its service through DependencyService at the moment it is called, passes
 * its arguments through in the same order, and returns the service's result unchanged. The class
 * keeps no state of its own.
 */
using System.Collections.ObjectModel;
using BribeRia.Interfaces;
using Xamarin.Forms;
using BribeRia.ModelClasses;

namespace BribeRia
{
    public class DependencyServicesHelper
    {
        public static void DialNumber(string mobnumber)
        {
            // A null or empty number shows a "no contact" toast and returns, so the dialer service
            // is never called with nothing to dial.
            if (string.IsNullOrEmpty(mobnumber))
            {
                ShowMessage(HelperClasses.Constants.toaster_Escort_NoContact);
                return;
            }
            DependencyService.Get<IOTLocationService>().DialNumber(mobnumber);
        }
        /// <summary>
        /// The result is the Android location type itself, which ties this helper to the Android
        /// platform.
        /// </summary>
        public static Android.Locations.Location GetCurrentLocation()
        {
            return DependencyService.Get<ILocService>().GetCurrentLocation();
        }
        /// <summary>
        /// The value comes straight from the service. The metres unit in the name is not converted
        /// or checked here.
        /// </summary>
        public static double GetDistanceTraveledInMetres()
        {
              return  DependencyService.Get<IOTLocationService>().GetDistanceTraveled();
        }
        public static void  StartTripDistanceCalculation()
        {
            DependencyService.Get<IOTLocationService>().StartTripDistanceCalculation();
        }
        public static double  StopTripDistanceCalculation()
        {
           return DependencyService.Get<IOTLocationService>().StopTripDistanceCalculation();
        }
        public static bool StartLocationUpdates(string mobno, string tripID, 
            bool isTripAccepted, bool isCheckAndStart)
        {
            // Passes the mobile number, the trip id and the two flags straight through, and
            // returns the service's success flag.
            return DependencyService.Get<ILocService>().StartLocationUpdates(mobno,tripID,isTripAccepted, isCheckAndStart);
        }
        public static void StartTimers()
        {
            DependencyService.Get<ILocService>().StartTimers();
        }

        public static bool ResetAGPS()
        {
            return DependencyService.Get<ILocService>().ResetAGPS();
        }                            


        public static void StopLocationUpdates(bool isStop, bool isTripAccepted,bool isCheckAndStop)
        {
            DependencyService.Get<ILocService>().StopLocationUpdates(isStop,isTripAccepted,isCheckAndStop);
        }

        /// <summary>
        /// This method and the next are instance methods, unlike the rest, so callers need a
        /// DependencyServicesHelper object. Both pass an associate id to the service.
        /// </summary>
        public void LogLocationOnAssociateCheckIn(string associateId)
        {
            DependencyService.Get<IOTLocationService>().LogLocationOnAssociateCheckIn(associateId);
        }

        public double GetDistanceTravelledOnAssociateCheckOut(string associateId)
        {
            return DependencyService.Get<IOTLocationService>().GetDistanceTravelledOnAssociateCheckOut(associateId);
        }

        /// <summary>
        /// The two locations go to the service in this order, and the distance unit is whatever the
        /// service returns.
        /// </summary>
        public static double CalculateDistance(Android.Locations.Location pickdropsource, Android.Locations.Location curr)
        {
            return DependencyService.Get<IOTLocationService>().CalculateDistance(pickdropsource, curr);
        }

        public static void ShowMessage(string Message)
        {
            DependencyService.Get<IOTLocationService>().ShowMessage(Message);
        }

        public static void SetLocationEnabled()
        {
            DependencyService.Get<IOTLocationService>().SetLocationEnabled();
        }

        /// <summary>
        /// An app can't switch Wi-Fi or mobile data itself, so this only reports whether a data
        /// connection is up (true) or still has to be turned on by the driver (false).
        /// </summary>
        public static bool ChangeWifiMobileDataSettingStatuses(bool isEnable)
        {
            return DependencyService.Get<IReadPhoneDetailsService>().CheckDataStatus();
        }

        public static void LaunchNavigation(string lat,string lng)
        {
            DependencyService.Get<IOTLocationService>().LaunchNavigation(lat,lng);
        }

        /// <summary>
        /// These store accessors use BribeRia.ModelClasses.Location for arrays, not the Android
        /// Location type used above.
        /// </summary>
        public static string GetFieldInMemory (string key)
        {
            return DependencyService.Get<ISharedMemoryStorage>().GetFieldInMemory(key);
        }

        public static Collection<BribeRia.ModelClasses.Location> GetArrayInMemory(string key)
        {
            return DependencyService.Get<ISharedMemoryStorage>().GetArrayInMemory(key);
        }

        public static void SetFieldInMemory(string key, string value)
        {
            DependencyService.Get<ISharedMemoryStorage>().SetFieldInMemory(key,value);
        }

        public static void SetArrayInMemory(string key, Collection<BribeRia.ModelClasses.Location> value)
        {
            DependencyService.Get<ISharedMemoryStorage>().SetArrayInMemory(key, value);
        }

        public static bool IsTripInProgress(string key)
        {
            return DependencyService.Get<ISharedMemoryStorage>().IsTripInProgress(key);
        }

        /// <summary>
        /// Compress and decompress both map one string to another through the common utility
        /// service.
        /// </summary>
        public static string CheckandDecompress(string inputstring)
        {
            return DependencyService.Get<ICommonUtilityService>().CheckandDecompress(inputstring);
        }

        public static string CheckandCompress(string inputstring)
        {
            return DependencyService.Get<ICommonUtilityService>().CheckandCompress(inputstring);
        }

        public static bool IsRunningOnMainThread()
        {
            return DependencyService.Get<ICommonUtilityService>().IsRunningOnMainThread();
        }

        public static void CallGetIsGPSEnabled()
        {
            // The result of IsGPSEnabled is discarded, so the call is made only for what the
            // receiver does when checking.
            DependencyService.Get<IGPSReceiver>().IsGPSEnabled();

        }            
    }
}
