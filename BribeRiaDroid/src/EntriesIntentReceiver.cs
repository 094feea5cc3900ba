using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Support.V4.Content;
using BribeRia.HelperClasses;
using BribeRia.ModelClasses;
using Newtonsoft.Json;

namespace BribeRia.Droid
{
    /// <summary>
    /// Receives the entries LocService finds (local broadcast on the receiver's action, the entry
    /// as JSON), records them and keeps them until the pusher timer sends them (a post to the
    /// operation, a push count at a time). GeofenceIntentReceiver and OverSpeedIntentReceiver are
    /// its two kinds.
    /// </summary>
    public abstract class EntriesIntentReceiver<T> : BroadcastReceiver
    {
        private const string ExtraEntry = "Entry";
        private readonly List<T> pending = new List<T>();
        protected static readonly HttpHelper helper = new HttpHelper();

        protected static void Send(string action, T entry)
        {
            var intent = new Intent(action);
            intent.PutExtra(ExtraEntry, JsonConvert.SerializeObject(entry));
            LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(intent);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var entry = JsonConvert.DeserializeObject<T>(intent.GetStringExtra(ExtraEntry));
                lock (pending)
                {
                    pending.Add(entry);
                }
                OnRecorded(entry);
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
        }

        /// <summary>
        /// After an entry is recorded: what the driver is told of it.
        /// </summary>
        protected virtual void OnRecorded(T entry)
        {
        }

        /// <summary>
        /// Posts up to count (all when 0) recorded entries to the operation; they are dropped once sent.
        /// </summary>
        public void PushToServer(string operation, int count, Func<IEnumerable<T>, PostDetails> postObject)
        {
            try
            {
                List<T> batch;
                lock (pending)
                {
                    batch = pending.Take(count > 0 ? count : pending.Count).ToList();
                }
                if (batch.Count == 0)
                {
                    return;
                }
                string content;
                if (helper.PostJsonFromService("/988-SP1/restservices/rest/" + operation, postObject(batch), string.Empty, out content))
                {
                    lock (pending)
                    {
                        pending.RemoveRange(0, batch.Count);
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
