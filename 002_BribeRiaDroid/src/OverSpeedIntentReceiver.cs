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
    /// Receives the over-speed events LocService finds (local broadcast
    /// "IntentOverSpeedServiceAndReceiver", the entry as JSON) and keeps them until the pusher timer
    /// sends them (PushOverSpeedData, OverSpeedPushCount at a time).
    /// </summary>
    public class OverSpeedIntentReceiver : BroadcastReceiver
    {
        public const string Action = "IntentOverSpeedServiceAndReceiver";
        private const string ExtraEntry = "OverSpeedEntry";
        private static OverSpeedIntentReceiver instance = null;
        private readonly List<OverSpeedEntries> pending = new List<OverSpeedEntries>();
        private static readonly HttpHelper helper = new HttpHelper();

        public static OverSpeedIntentReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new OverSpeedIntentReceiver();
                }
                return instance;
            }
        }

        public static void Send(OverSpeedEntries entry)
        {
            var intent = new Intent(Action);
            intent.PutExtra(ExtraEntry, JsonConvert.SerializeObject(entry));
            LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(intent);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var entry = JsonConvert.DeserializeObject<OverSpeedEntries>(intent.GetStringExtra(ExtraEntry));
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

        public void PushToServer()
        {
            try
            {
                List<OverSpeedEntries> batch;
                lock (pending)
                {
                    int count = ConfigurationHelper.OverSpeedPushCount > 0 ? ConfigurationHelper.OverSpeedPushCount : pending.Count;
                    batch = pending.Take(count).ToList();
                }
                if (batch.Count == 0)
                {
                    return;
                }
                string content;
                if (helper.PostJsonFromService("/988-SP1/restservices/rest/PushOverSpeedData", CommonUtility.SetOverSpeedPostObject(batch), string.Empty, out content))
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
