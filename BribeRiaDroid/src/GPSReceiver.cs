/*
 * Reacts when GPS is switched off. If Google Play services are available, it asks the Play
 * services settings API whether the location settings need a change and, if so, starts the
 * resolution on the stored activity. OnReceive handles provider-change broadcasts and IsGPSEnabled
 * serves Forms callers; both start that check through CallGetIsGPSEnabled, which runs it on a
 * thread-pool task. Without Play services, each of them instead sends a CommonReceiver message
 * carrying its own receiver-type code. A lazily created shared instance captures Forms.Context as
 * the activity. Connection failure and suspension only show toasts.
 */
using System;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Widget;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Location;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;
using System.Threading.Tasks;
using Android.Locations;

[assembly: Dependency(typeof(BribeRia.Droid.GPSReceiver))]

namespace BribeRia.Droid
{
    [BroadcastReceiver(Enabled = true, Exported = false)]
    public class GPSReceiver : BroadcastReceiver, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener, Android.Gms.Location.ILocationListener, Interfaces.IGPSReceiver, Interfaces.ICommonReceiver
    {
        /// <summary>
        /// Refreshed on each providers-changed broadcast. A false value starts the settings check.
        /// </summary>
        bool isGpsEnabled = false;
        bool isNetworkEnabled = false;
        /// <summary>
        /// Filled by the Instance getter. Objects that DependencyService or Android create for
        /// broadcasts are separate from this one.
        /// </summary>
        public static GPSReceiver instance = null;
        /// <summary>
        /// Static, so every GPSReceiver object shares it. It stays null until Instance is first
        /// read, and it is used for the resolution request and for toasts.
        /// </summary>
        private static Activity _activity;

        /// <summary>
        /// Creates the shared object on first read. Only at that moment does it store Forms.Context
        /// as the activity, and only if none was stored yet.
        /// </summary>
        public static GPSReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GPSReceiver();
                    if (_activity == null)
                    {

                        _activity = (Forms.Context as Activity);
                    }
                }
                return instance;
            }
        }



        /// <summary>
        /// Acts only on provider-change broadcasts. Turning GPS on does nothing. Turning it off
        /// starts the settings check, or sends the Unable_to_Change_GPS_status_in_Vital_Page code
        /// when Play services are missing.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == "android.location.PROVIDERS_CHANGED")
            {
                var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
                isGpsEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
                isNetworkEnabled = locationManager.IsProviderEnabled(LocationManager.NetworkProvider);

                if (isGpsEnabled == false)
                {
                    if (LocService.Instance.IsPlayServicesAvailable())
                    {
                        CallGetIsGPSEnabled();
                    }
                    else
                        MessagingCenter.Send<ICommonReceiver, int>(this, "CommonReceiver", Convert.ToInt32(Constants.TypeofReceiver.Unable_to_Change_GPS_status_in_Vital_Page));
                }
            }
        }

        /// <summary>
        /// Builds a high-accuracy request whose normal and fastest intervals both come from
        /// GPS_Interval_Sec. It returns null if building throws, and the settings check then does
        /// nothing.
        /// </summary>
        protected LocationRequest GetLocationRequest()
        {
            try
            {
                LocationRequest mLocationRequest = new LocationRequest();
                mLocationRequest.SetInterval(ConfigurationClass.ConfigurationHelper.GPS_Interval_Sec);
                mLocationRequest.SetFastestInterval(ConfigurationClass.ConfigurationHelper.GPS_Interval_Sec);
                mLocationRequest.SetPriority(LocationRequest.PriorityHighAccuracy);

                return mLocationRequest;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Runs the check on the shared instance rather than on this object. Without Play services
        /// it sends the Unable_to_Change_GPS_status_in_sequence code instead.
        /// </summary>
        public void IsGPSEnabled()
        {
            if (LocService.Instance.IsPlayServicesAvailable())
            {
                GPSReceiver.Instance.CallGetIsGPSEnabled();
            }
            else
                MessagingCenter.Send<ICommonReceiver, int>(this, "CommonReceiver", Convert.ToInt32(Constants.TypeofReceiver.Unable_to_Change_GPS_status_in_sequence));
        }

        public void CallGetIsGPSEnabled()
        {
            // The task is neither awaited nor stored, so the caller returns at once.
            // CallGetAsyncIsGPSEnabled catches its own exceptions.
            System.Threading.Tasks.Task t = System.Threading.Tasks.Task.Run(async () =>
            {
                await CallGetAsyncIsGPSEnabled();
            });
        }

        /// <summary>
        /// Builds a client and checks the location settings for the request from
        /// GetLocationRequest. Only a ResolutionRequired status acts: it starts the resolution on
        /// _activity with REQUEST_CHECK_LOCATION_SETTINGS, and the outcome comes back to that
        /// activity under that request code. All other status codes are ignored.
        /// </summary>
        private async Task CallGetAsyncIsGPSEnabled()
        {
            GoogleApiClient mGoogleApiClient = null;
            try
            {
                mGoogleApiClient = new GoogleApiClient.Builder(Forms.Context)
                    .AddConnectionCallbacks(this)
                    .AddOnConnectionFailedListener(this)
                    .AddApi(LocationServices.API)
                    .Build();

                LocationRequest mLocationRequest = GetLocationRequest();
                if (mLocationRequest != null)
                {
                    LocationSettingsRequest.Builder builder = new LocationSettingsRequest.Builder();
                    builder.AddLocationRequest(mLocationRequest);
                    LocationSettingsRequest mLocationSettingsRequest = builder.Build();

                    mGoogleApiClient.Connect();
                    if (mGoogleApiClient != null && mLocationSettingsRequest != null)
                    {
                        var locationSettingsResult = await LocationServices.SettingsApi.CheckLocationSettingsAsync(mGoogleApiClient, mLocationSettingsRequest);
                        Statuses status = locationSettingsResult.Status;

                        switch (status.StatusCode)
                        {
                            case LocationSettingsStatusCodes.ResolutionRequired:

                                try
                                {
                                    // A SendIntentException here is swallowed, and the client is
                                    // still disconnected below.
                                    status.StartResolutionForResult(_activity, Permissions.PermissionUtil.REQUEST_CHECK_LOCATION_SETTINGS);
                                }
                                catch (IntentSender.SendIntentException)
                                {
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // Disconnect on the normal path. The catch block below handles the path where
                    // something threw.
                    mGoogleApiClient.Disconnect();
                    mGoogleApiClient = null;
                }
            }
            catch
            {
                // A failed check disconnects its client too.
                mGoogleApiClient?.Disconnect();
            }
        }

        public void OnLocationChanged(Android.Locations.Location location) { }


        public void OnConnectionFailed(ConnectionResult result)
        {
            Toast.MakeText(_activity, "ALERT : OnConnectionFailed", ToastLength.Long).Show();
        }

        public void OnConnected(Bundle connectionHint) { }

        public void OnConnectionSuspended(int cause)
        {
            Toast.MakeText(_activity, "ALERT : OnConnectionSuspended", ToastLength.Long).Show();
        }

    }
}
