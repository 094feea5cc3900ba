/*
 * Carries geofence entries through the shared EntriesIntentReceiver base under this class's Action
 * string. Send is the entry point for producers, and one receiver instance is kept for
 * registration.
 */
using BribeRia.EntityModel;

namespace BribeRia.Droid
{
    /// <summary>
    /// Geofence entries and exits ("IntentGeofenceServiceAndReceiver"), sent by PushGeofenceData.
    /// </summary>
    public class GeofenceIntentReceiver : EntriesIntentReceiver<GeofenceEntries>
    {
        public const string Action = "IntentGeofenceServiceAndReceiver";
        private static GeofenceIntentReceiver instance = null;

        public static GeofenceIntentReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    // Built on the first read of Instance and shared afterwards.
                    instance = new GeofenceIntentReceiver();
                }
                return instance;
            }
        }

        public static void Send(GeofenceEntries entry)
        {
            Send(Action, entry);
        }
    }
}
