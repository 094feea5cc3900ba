using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.Content;
using BribeRia.ConfigurationClass;
using BribeRia.EntityModel;
using BribeRia.HelperClasses;
using Newtonsoft.Json;

namespace BribeRia.Droid
{
    /// <summary>
    /// Receives the geofence entries and exits LocService finds (local broadcast
    /// "IntentGeofenceServiceAndReceiver", the entry as JSON) and keeps them until the pusher timer
    /// sends them (PushGeofenceData, geofence_Records_Push_Count at a time).
    /// </summary>
    public class GeofenceIntentReceiver : BroadcastReceiver
    {
        public const string Action = "IntentGeofenceServiceAndReceiver";
        private const string ExtraEntry = "GeofenceEntry";
        private static GeofenceIntentReceiver instance = null;
        private readonly List<GeofenceEntries> pending = new List<GeofenceEntries>();
        private static readonly HttpHelper helper = new HttpHelper();

        public static GeofenceIntentReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GeofenceIntentReceiver();
                }
                return instance;
            }
        }

        public static void Send(GeofenceEntries entry)
        {
            var intent = new Intent(Action);
            intent.PutExtra(ExtraEntry, JsonConvert.SerializeObject(entry));
            LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(intent);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var entry = JsonConvert.DeserializeObject<GeofenceEntries>(intent.GetStringExtra(ExtraEntry));
                lock (pending)
                {
                    pending.Add(entry);
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
        }

        public void PushToServer(string mobileNo)
        {
            try
            {
                List<GeofenceEntries> batch;
                lock (pending)
                {
                    int count = ConfigurationHelper.geofencepushcount > 0 ? ConfigurationHelper.geofencepushcount : pending.Count;
                    batch = pending.Take(count).ToList();
                }
                if (batch.Count == 0)
                {
                    return;
                }
                string content;
                if (helper.PostJsonFromService("/988-SP1/restservices/rest/PushGeofenceData", CommonUtility.SetGeofencePostObject(batch), string.Empty, out content))
                {
                    lock (pending)
                    {
                        pending.RemoveAll(batch.Contains);
                    }
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
        }
    }
}
