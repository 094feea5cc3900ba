/*
 * Drives the Google Play services fused location provider through a singleton. The singleton
 * builds and connects a GoogleApiClient and, once the client reports it is connected, requests
 * high-accuracy updates at a configured interval. For each fix it recomputes the speed against
 * LocService.currentLocation and regenerates the time. The fix replaces that shared location only
 * when it is accurate enough, and it is then pushed to LocService queues and broadcast through
 * MessagingCenter. StartFusedUpdates must run before any fixes arrive, and StopFusedUpdates
 * discards the client so that the next start builds a new one.
 */
using System;
using Android.App;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Content;
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;


namespace BribeRia.Droid
{
    public class LocServiceFused : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, Android.Gms.Location.ILocationListener,ICommonReceiver
    {
        /// <summary>
        /// Static and resolved lazily from Forms.Context; OnConnected uses it to obtain the
        /// LocationManager.
        /// </summary>
        private static Activity _activity;
        private static LocServiceFused instance = null;

        private LocationManager _locationManager;
        private PendingIntent mGeofencePendingIntent = null;

        #region "Properties"

        protected GoogleApiClient mGoogleApiClient;
        protected LocationRequest mLocationRequest;
        protected Android.Locations.Location mCurrentLocation;
        protected bool mRequestingLocationUpdates;
        protected string mLastUpdateTime;
        #endregion

        #region "Constructor"

        public LocServiceFused() : base()
        {
        }


        #endregion

        #region "Properties"
        public static LocServiceFused Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocServiceFused();
                }
                return instance;
            }
        }
        #endregion

        #region "Build Google API Client Instance"
        /// <summary>
        /// Builds a new client on every call. The return value is IsConnecting read right after
        /// Connect, so true means a connection is pending rather than established; location updates
        /// begin in OnConnected.
        /// </summary>
        public bool BuildGoogleApiClient()
        {
            try
            {
                if (_activity == null)
                {
                    _activity = Xamarin.Forms.Forms.Context as Activity;
                }

                mGoogleApiClient = new GoogleApiClient.Builder(Xamarin.Forms.Forms.Context)
                     .AddConnectionCallbacks(this)
                     .AddOnConnectionFailedListener(this)
                     .AddApi(LocationServices.API)
                     .Build();

                // GetLocationRequest stores mLocationRequest, which OnConnected reads later. If it
                // fails, the client is built but never connected, and the method returns false.
                if (GetLocationRequest() != null)
                {
                    mGoogleApiClient.Connect();

                    return mGoogleApiClient.IsConnecting;
                }

            }
            catch (Exception)
            {
                return false;
            }

            return false;
        } 
        #endregion

        #region "Location Request Instance"
        protected LocationRequest GetLocationRequest()
        {
            try
            {
                mLocationRequest = new LocationRequest();
                mLocationRequest.SetInterval(ConfigurationHelper.GPS_Interval_Sec);
                // Setting the fastest interval equal to the interval keeps updates requested by
                // other apps from arriving here more often than the configured rate.
                mLocationRequest.SetFastestInterval(ConfigurationHelper.GPS_Interval_Sec);
                mLocationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);
                return mLocationRequest;
            }
            catch
            {
                return null;
            }

        }
        #endregion

        #region "Framework Methods for Start and Stop FusedLocationAPI"
        /// <summary>
        /// Builds a fresh client when there is none or it is neither connected nor connecting. The
        /// result may only mean a connection is under way.
        /// </summary>
        public bool StartFusedUpdates()
        {
            try
            {
                if (mGoogleApiClient == null || (mGoogleApiClient.IsConnected == false && mGoogleApiClient.IsConnecting == false))
                {
                    return BuildGoogleApiClient();
                }
            }

            catch
            {
                return false;
            }

            // An existing client that is connected or connecting is reported as it is rather than
            // rebuilt, so repeated calls do not create extra clients.
            return mGoogleApiClient.IsConnected || mGoogleApiClient.IsConnecting;
        }

        public void OnLocationChanged(Android.Locations.Location location)
        {
            //Computes the speed based previous and current location
            float speedComputation = LocService.Instance.GenerateSpeed(LocService.currentLocation, location);
            //Insert the computed speed indo the current location speed field if the computed speed is valid
            if (!Double.IsNaN(speedComputation) && !Double.IsInfinity(speedComputation))
            {
                location.Speed = speedComputation;
            }

            // The time is replaced before the accuracy check, so fixes that are rejected below
            // still reach the queues and subscribers with the regenerated time.
            location.Time = LocService.Instance.GenerateTime(location);

            
            // For example, with a threshold of 50 a fix with accuracy 80 does not become
            // currentLocation but is still queued and broadcast. A fix without an accuracy value
            // is handled the same way.
            if (location != null && location.HasAccuracy && location.Accuracy <= ConfigurationHelper.GPS_CurrLoc_Accuracy)
            {
                LocService.currentLocation = location;
            }

            try
            {
                // Signals are queued only when pushing is configured and LocService.Is_In_Progress
                // is set.
                if (ConfigurationHelper.IsGPSSignals_Pushing && LocService.Is_In_Progress)
                {
                    LocService.Instance.PushToQueue(location);
                }

                if (ConfigurationHelper.Is_Geofence_Enabled || ConfigurationHelper.IsOverSpeedEnabled)
                {
                    LocService.Instance.PushToGeofenceQueue(location);
                }

                // Subscribers receive the fix only if they subscribe with sender type
                // ICommonReceiver and the message "LocationReceiver".
                Xamarin.Forms.MessagingCenter.Send<ICommonReceiver, Android.Locations.Location>(this, "LocationReceiver", location);
            }
            catch (Exception ex)
            {
                // Errors from the queues or the broadcast are logged in the background and not
                // rethrown, so the callback always returns normally.
                System.Threading.Tasks.Task.Run(() => { new HttpHelper().ExceptionLogService(ex); });
            }
        }

        /// <summary>
        /// Returns the shared LocService field, which code outside this class may also set, and
        /// only while a client exists; after StopFusedUpdates it returns null.
        /// </summary>
        public Android.Locations.Location GetCurrentLocation()
        {
            if (mGoogleApiClient != null)
                return LocService.currentLocation;
            else
                return null;
        }

        #region "Abstract"
        /// <summary>
        /// Empty stubs for the listener interface; provider status changes are ignored.
        /// </summary>
        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }
        #endregion
        public void OnConnected(Bundle connectionHint)
        {
            // Uses the request built in BuildGoogleApiClient. The returned task is not awaited, so
            // a failed registration goes unnoticed here.
            IFusedLocationProviderApiExtensions.RequestLocationUpdatesAsync(LocationServices.FusedLocationApi, mGoogleApiClient, mLocationRequest, this);

            if (_activity == null)
            {
                _activity = Xamarin.Forms.Forms.Context as Activity;
            }

            _locationManager = _activity.GetSystemService(Context.LocationService) as LocationManager;

        }


        /// <summary>
        /// No recovery happens here; StartFusedUpdates rebuilds the client once it is neither
        /// connected nor connecting.
        /// </summary>
        public void OnConnectionSuspended(int cause)
        {
        }

        public void OnConnectionFailed(ConnectionResult result)
        {
        }

        public void StopFusedUpdates()
        {
            try
            {
                if (mGoogleApiClient != null)
                {
                    // Updates are removed before disconnecting because removal goes through this
                    // same client.
                    IFusedLocationProviderApiExtensions.RemoveLocationUpdatesAsync(LocationServices.FusedLocationApi, mGoogleApiClient, this);
                    mGoogleApiClient.Disconnect();
                    // Clearing the field makes the next StartFusedUpdates build a new client and
                    // makes GetCurrentLocation return null.
                    mGoogleApiClient = null;
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
