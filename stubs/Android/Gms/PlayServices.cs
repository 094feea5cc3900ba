// Stand-in for Google Play Services (Xamarin.GooglePlayServices bindings): availability from the
// device settings, the API client, fused location and location settings answered from the device's
// fix, tasks that complete at once, and the SMS Retriever (an incoming SMS reaches it while started).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public ConnectionResult(int errorCode) { ErrorCode = errorCode; }
        public int ErrorCode { get; }
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        /// <summary>
        /// Only Success or ServiceMissing come back, chosen by the PlayServices setting. Play
        /// Services can also report other codes, such as an update being required or the service
        /// being disabled, and this stub never returns them.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => Phone.Settings.PlayServices ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
        /// <summary>
        /// Only ServiceMissing counts as resolvable here. Play Services also treats an outdated or
        /// disabled service as an error the user can resolve.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
        /// <summary>
        /// Every non-zero code reads SERVICE_MISSING here, while Play Services gives each code its
        /// own name.
        /// </summary>
        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0;
        public const int ResolutionRequired = 6;
        public const int Timeout = 15;
    }

    public class Statuses : Java.Lang.Object
    {
        public Statuses(int statusCode) { StatusCode = statusCode; }
        public int StatusCode { get; }
        public bool IsSuccess => StatusCode == CommonStatusCodes.Success;

        /// <summary>Shows the system's "turn on location" prompt; its answer returns to the activity.</summary>
        public void StartResolutionForResult(Activity activity, int requestCode)
        {
            var dialog = new DialogRecord { Title = "Turn on device location", Message = "For a better experience, turn on device location, which uses Google's location service." };
            dialog.AddButton("OK", () =>
            {
                Phone.SetLocationEnabled(true);
                activity.DeliverResult(requestCode, Result.Ok, null);
            });
            dialog.AddButton("No thanks", () => activity.DeliverResult(requestCode, Result.Canceled, null));
            Phone.AddDialog(dialog);
        }
    }

    public class Api : Java.Lang.Object { }

    public class GoogleApiClient : Java.Lang.Object
    {
        readonly List<IConnectionCallbacks> _callbacks;
        readonly List<IOnConnectionFailedListener> _failed;
        GoogleApiClient(List<IConnectionCallbacks> callbacks, List<IOnConnectionFailedListener> failed) { _callbacks = callbacks; _failed = failed; }

        public bool IsConnected { get; private set; }
        public bool IsConnecting { get; private set; }

        /// <summary>Binding to Play Services takes a moment, as on a phone.</summary>
        const long ConnectMillis = 50;

        public void Connect()
        {
            IsConnecting = true;
            Phone.Post(() =>
            {
                if (!IsConnecting) return;
                IsConnecting = false;
                // A failed connection always reports ServiceMissing, and this stub never calls
                // OnConnectionSuspended.
                if (Phone.Settings.PlayServices)
                {
                    IsConnected = true;
                    foreach (var c in _callbacks) c.OnConnected(null);
                }
                else foreach (var f in _failed) f.OnConnectionFailed(new Common.ConnectionResult(Common.ConnectionResult.ServiceMissing));
            }, ConnectMillis);
        }

        public void Disconnect() { IsConnected = false; IsConnecting = false; }

        public interface IConnectionCallbacks
        {
            void OnConnected(Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(Common.ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly List<IConnectionCallbacks> _callbacks = new List<IConnectionCallbacks>();
            readonly List<IOnConnectionFailedListener> _failed = new List<IOnConnectionFailedListener>();
            public Builder(Context context) { }
            public Builder AddConnectionCallbacks(IConnectionCallbacks callbacks) { _callbacks.Add(callbacks); return this; }
            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener) { _failed.Add(listener); return this; }
            public Builder AddApi(Api api) => this;
            /// <summary>
            /// Build succeeds even when no API was added, because AddApi ignores its argument. Play
            /// Services throws when no API was added.
            /// </summary>
            public GoogleApiClient Build() => new GoogleApiClient(_callbacks, _failed);
        }
    }
}

namespace Android.Gms.Location
{
    using Android.Gms.Common.Apis;

    public interface ILocationListener
    {
        void OnLocationChanged(Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;
        public long Interval { get; private set; }
        public long FastestInterval { get; private set; }
        public int Priority { get; private set; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
    }

    public class LocationSettingsRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddLocationRequest(LocationRequest request) => this;
            public LocationSettingsRequest Build() => new LocationSettingsRequest();
        }
    }

    public class LocationSettingsResult : Java.Lang.Object
    {
        public Statuses Status { get; internal set; }
    }

    public static class LocationSettingsStatusCodes
    {
        public const int Success = 0;
        public const int ResolutionRequired = 6;
        public const int SettingsChangeUnavailable = 8502;
    }

    public static class GeofenceStatusCodes
    {
        public const int GeofenceNotAvailable = 1000;
        public const int GeofenceTooManyGeofences = 1001;
        public const int GeofenceTooManyPendingIntents = 1002;
    }

    public interface IFusedLocationProviderApi { }
    public interface ISettingsApi { }

    sealed class FusedLocationProviderApi : Java.Lang.Object, IFusedLocationProviderApi { }
    sealed class SettingsApiImpl : Java.Lang.Object, ISettingsApi { }

    public static class LocationServices
    {
        public static Api API { get; } = new Api();
        public static IFusedLocationProviderApi FusedLocationApi { get; } = new FusedLocationProviderApi();
        public static ISettingsApi SettingsApi { get; } = new SettingsApiImpl();
    }

    public static class IFusedLocationProviderApiExtensions
    {
        public static Task<Statuses> RequestLocationUpdatesAsync(this IFusedLocationProviderApi api, GoogleApiClient client, LocationRequest request, ILocationListener listener)
        {
            // The client and the request's interval and priority are ignored, so updates start
            // even on an unconnected client, where Play Services throws. A listener added twice is
            // kept twice and gets each fix twice, where Play Services replaces the earlier
            // request.
            lock (Locations.LocationManager.FusedListeners) Locations.LocationManager.FusedListeners.Add(listener);
            Phone.Post(Locations.LocationManager.DeliverFix);
            return Task.FromResult(new Statuses(CommonStatusCodes.Success));
        }

        public static Task<Statuses> RemoveLocationUpdatesAsync(this IFusedLocationProviderApi api, GoogleApiClient client, ILocationListener listener)
        {
            lock (Locations.LocationManager.FusedListeners) Locations.LocationManager.FusedListeners.Remove(listener);
            return Task.FromResult(new Statuses(CommonStatusCodes.Success));
        }
    }

    public static class ISettingsApiExtensions
    {
        /// <summary>Success while the device's location is on; otherwise a resolution (the prompt) is required.</summary>
        public static Task<LocationSettingsResult> CheckLocationSettingsAsync(this ISettingsApi api, GoogleApiClient client, LocationSettingsRequest request) =>
            Task.FromResult(new LocationSettingsResult
            {
                Status = new Statuses(Phone.Settings.Location.Enabled ? LocationSettingsStatusCodes.Success : LocationSettingsStatusCodes.ResolutionRequired)
            });
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener { void OnSuccess(Java.Lang.Object result); }
    public interface IOnFailureListener { void OnFailure(Java.Lang.Exception e); }

    /// <summary>A Play Services task; the stand-in's tasks have succeeded when handed out.</summary>
    public class Task : Java.Lang.Object
    {
        internal Task() { }
        /// <summary>
        /// Success listeners always get null as the result, and failure listeners are never called.
        /// </summary>
        public Task AddOnSuccessListener(IOnSuccessListener listener) { Phone.Post(() => listener.OnSuccess(null)); return this; }
        public Task AddOnFailureListener(IOnFailureListener listener) => this;
    }
}

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";
        /// <summary>Held by Play Services alone: the retriever's broadcasts carry it.</summary>
        public const string SendPermission = "com.google.android.gms.auth.api.phone.permission.SEND";
        public static SmsRetrieverClient GetClient(Context context) => new SmsRetrieverClient();
    }

    /// <summary>Started, it takes the next SMS (Phone.ReceiveSms) or times out after five minutes.</summary>
    public class SmsRetrieverClient : Java.Lang.Object
    {
        static int _generation;
        public static bool Active { get; internal set; }

        public Tasks.Task StartSmsRetriever()
        {
            Active = true;
            int generation = ++_generation;
            global::Android.StandIn.Phone.Post(() =>
            {
                if (!Active || generation != _generation) return;
                Active = false;
                var timeout = new Intent(SmsRetriever.SmsRetrievedAction);
                timeout.PutExtra(SmsRetriever.ExtraStatus, new Common.Apis.Statuses(Common.Apis.CommonStatusCodes.Timeout));
                global::Android.StandIn.Phone.Deliver(timeout, false, SmsRetriever.SendPermission);
            }, 5 * 60 * 1000);
            return new Tasks.Task();
        }
    }
}

namespace Com.Google.Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = global::Android.Gms.Auth.Api.Phone.SmsRetriever.SmsRetrievedAction;
        public const string ExtraStatus = global::Android.Gms.Auth.Api.Phone.SmsRetriever.ExtraStatus;
        public const string ExtraSmsMessage = global::Android.Gms.Auth.Api.Phone.SmsRetriever.ExtraSmsMessage;
        public const string SendPermission = global::Android.Gms.Auth.Api.Phone.SmsRetriever.SendPermission;
        public static SmsRetrieverClient GetClient(global::Android.Content.Context context) => new SmsRetrieverClient();
    }

    public class SmsRetrieverClient : global::Android.Gms.Auth.Api.Phone.SmsRetrieverClient { }
}
