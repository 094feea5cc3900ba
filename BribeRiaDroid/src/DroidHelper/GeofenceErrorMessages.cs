namespace BribeRia.Droid.DroidHelper
{
    using Android.Content;
    using Android.Gms.Location;
    using System;

    /// <summary>
    /// Defines strings for errors returned by the geofence API.
    /// </summary>
    public static class GeofenceErrorMessages
    {
        /// <summary>
        /// Returns the generic unknown-status error message for an exception
        /// raised by a geofence API method.
        /// </summary>
        /// <returns>An error message.</returns>
        public static string GetErrorString(Context context, System.Exception ex)
        {
            // The exception is not examined; every exception maps to the same unknown-status
            // message.
            return context.Resources.GetString(Resource.String.geofence_status_unknown);
        }

        /// <summary>
        /// Returns an error message for any errorCode returned by the geofence API.
        /// The codes are defined in
        /// com.google.android.gms.location.GeofenceStatusCodes.
        /// </summary>
        /// <returns>An error message.</returns>
        public static string GetErrorString(Context context, int errorCode)
        {
            var resources = context.Resources;
            // Only three geofence status codes have their own text; any other code, including
            // success, falls through to the unknown-status string.
            switch (errorCode)
            {
                case GeofenceStatusCodes.GeofenceTooManyPendingIntents:
                    return resources.GetString(Resource.String.geofence_too_many_pending_intents);

                case GeofenceStatusCodes.GeofenceTooManyGeofences:
                    return resources.GetString(Resource.String.geofence_too_many_geofences);

                case GeofenceStatusCodes.GeofenceNotAvailable:
                    return resources.GetString(Resource.String.geofence_not_available);
                default:
                    return resources.GetString(Resource.String.geofence_status_unknown);
            }
        }
    }
}
