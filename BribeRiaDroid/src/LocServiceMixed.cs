/*
 * Receives Android location fixes and feeds them into the shared LocService state and queues.
 * StartMixedUpdates registers this object as a listener on the best enabled fine-accuracy
 * provider. Each fix then gets its speed and time from LocService and is stored as
 * LocService.currentLocation only if it is accurate enough. It is queued for tracking and
 * geofencing according to configuration flags and broadcast through MessagingCenter under
 * "LocationReceiver". StopMixedUpdates unregisters the listener.
 */
using System;
using Android;
using Android.Widget;
using Android.Content;
using Android.Locations;
using Android.App;
using Android.Runtime;
using Xamarin.Forms;
using BribeRia.Interfaces;
using Android.Content.PM;
using Android.OS;
using System.Timers;
using System.Diagnostics;
using BribeRia.ConfigurationClass;

namespace BribeRia.Droid
{
    public class LocServiceMixed : Java.Lang.Object, Android.Locations.ILocationListener, ICommonReceiver
    {
        #region fields
        /// <summary>
        /// Static and filled from Forms.Context on the first start only, then reused by later
        /// starts.
        /// </summary>
        static Activity _activity;

        private static LocServiceMixed instance = null;
        private LocationManager _locationManager;

        private Location _lastLocation;

        #endregion

        #region constructors

        public LocServiceMixed()
        {

        }

        #endregion

        #region properties

        public static LocServiceMixed Instance
        {
            get
            {
                // Created on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new LocServiceMixed();
                }
                return instance;
            }
        }

        #endregion



        #region methods

        #region start - stop Updates
        public bool StartMixedUpdates()
        {
            try
            {
                if (_activity == null)
                {
                    _activity = Forms.Context as Activity;
                }

                _locationManager = _activity.GetSystemService(Context.LocationService) as LocationManager;

                var criteria = new Criteria
                {
                    Accuracy = Accuracy.Fine
                };

                // With enabledOnly true, only enabled providers are considered; if none qualifies,
                // the request below fails and the method returns false.
                string bestProvider = _locationManager.GetBestProvider(criteria, true);

                // A minimum distance of 0 means updates are limited only by the time interval.
                _locationManager.RequestLocationUpdates(bestProvider, ConfigurationHelper.GPS_Interval_Sec, 0, this);

                return true;
            }
            catch
            {
                return false;
            }

        }

        public void OnLocationChanged(Location location)
        {
            // Speed is computed against the previous stored fix, so this must run before
            // currentLocation is replaced below; NaN or infinite results leave the provider's own
            // speed in place.
            var speed = LocService.Instance.GenerateSpeed(LocService.currentLocation, location);

            if (!double.IsNaN(speed) && !double.IsInfinity(speed))
                location.Speed = speed;

            location.Time = LocService.Instance.GenerateTime(location);


            // Only accurate fixes replace the shared location: if the limit were 20, a fix with
            // accuracy 15 is stored, while one with 30 is not stored but is still queued and
            // broadcast.
            if (location != null && location.HasAccuracy && location.Accuracy <= ConfigurationHelper.GPS_CurrLoc_Accuracy)
            {
                LocService.currentLocation = location;
            }

            if (location != null)
            {
                try
                {

                    if (ConfigurationHelper.IsGPSSignals_Pushing && LocService.Is_In_Progress)
                    {
                        LocService.Instance.PushToQueue(location);
                    }

                    if (ConfigurationHelper.Is_Geofence_Enabled || ConfigurationHelper.IsOverSpeedEnabled)
                    {
                        LocService.Instance.PushToGeofenceQueue(location);
                    }

                    MessagingCenter.Send<ICommonReceiver, Location>(this, "LocationReceiver", location);
                }
                catch (Exception ex)
                {
                    // Failures in queuing or messaging are logged on a background task so the
                    // callback still returns normally.
                    System.Threading.Tasks.Task.Run(() => { new BribeRia.HelperClasses.HttpHelper().ExceptionLogService(ex); });
                }
            }
        }

        public Location GetCurrentLocation()
        {
            // Null until a fix passes the accuracy check.
            if (LocService.currentLocation != null)
                return LocService.currentLocation;

            return null;
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

        public void StopMixedUpdates()
        {
            try
            {
                // Errors are ignored, including the case where updates were never started.
                _locationManager.RemoveUpdates(this);
            }
            catch
            {
            }
        }

        #endregion


        #endregion
    }
}
