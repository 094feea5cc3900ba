// Stand-in for Android.OS (Mono.Android): the main thread (Looper, Handler), Build facts read from
// the device settings, Bundle, and Process (KillProcess marks the app killed; the host process lives on).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.StandIn;

namespace Android.OS
{
    /// <summary>A thread running a queue of messages; the first one made is the app's main thread.</summary>
    public sealed class Looper
    {
        static Looper _main;
        [ThreadStatic] static Looper _current;
        readonly List<(long due, long seq, Action action)> _queue = new List<(long, long, Action)>();
        readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
        long _seq;
        internal readonly Thread Thread;

        Looper(string name)
        {
            Thread = new Thread(Loop) { IsBackground = true, Name = name };
            Thread.Start();
        }

        public static Looper MainLooper
        {
            // The main looper is created here on first use, on its own background thread, not by
            // the runtime at app start.
            get { lock (typeof(Looper)) return _main ?? (_main = new Looper("main")); }
        }

        public static Looper MyLooper() => _current;
        internal bool IsCurrentThread => Thread.CurrentThread == Thread;
        internal long Now => _clock.ElapsedMilliseconds;

        internal void Post(Action action, long delayMillis = 0)
        {
            lock (_queue)
            {
                _queue.Add((Now + Math.Max(0, delayMillis), _seq++, action));
                Monitor.PulseAll(_queue);
            }
        }

        /// <summary>Drops every queued message: a new process's main thread has none.</summary>
        internal void Clear() { lock (_queue) _queue.Clear(); }

        /// <summary>True when nothing is due now (delayed messages may wait).</summary>
        internal bool IsIdle { get { lock (_queue) return !_queue.Any(m => m.due <= Now) && !_busy; } }
        volatile bool _busy;

        void Loop()
        {
            _current = this;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(this));
            while (true)
            {
                Action next = null;
                lock (_queue)
                {
                    while (next == null)
                    {
                        var due = _queue.Where(m => m.due <= Now).OrderBy(m => m.due).ThenBy(m => m.seq).Take(1).ToList();
                        if (due.Count > 0) { _queue.Remove(due[0]); next = due[0].action; _busy = true; break; }
                        var wait = _queue.Count == 0 ? 1000 : (int)Math.Max(1, _queue.Min(m => m.due) - Now);
                        Monitor.Wait(_queue, wait);
                    }
                }
                // Exceptions from a message go to Phone.Crash, and this loop thread keeps running
                // after them.
                try { next(); }
                catch (System.Exception ex) { Phone.Crash(ex); }
                finally { _busy = false; }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;
            public LooperSynchronizationContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread) d(state);
                else Phone.RunOn(_looper, () => d(state));
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;
        /// <summary>
        /// On a thread with no Looper, this falls back to the main looper, where Android throws a
        /// RuntimeException.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { _looper = looper; }
        public bool Post(Action action) { _looper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { _looper.Post(action, delayMillis); return true; }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, Java.Lang.Object> Map = new Dictionary<string, Java.Lang.Object>();
        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var v) ? v : null;
        public void Put(string key, object value) => Map[key] = Box(value);
        /// <summary>
        /// A value that is not a string throws InvalidCastException here, while Android's getString
        /// returns null for it.
        /// </summary>
        public string GetString(string key) => (string)Get(key);
        public int GetInt(string key, int defaultValue) => Get(key) is Java.Lang.Integer i ? i.IntValue() : defaultValue;
        public bool ContainsKey(string key) => Map.ContainsKey(key);
    }

    public enum BuildVersionCodes
    {
        IceCreamSandwich = 14, IceCreamSandwichMr1 = 15, JellyBean = 16, JellyBeanMr1 = 17, JellyBeanMr2 = 18,
        Kitkat = 19, KitkatWatch = 20, Lollipop = 21, LollipopMr1 = 22, M = 23, N = 24, NMr1 = 25, O = 26, OMr1 = 27, P = 28, Q = 29
    }

    public static class Build
    {
        public static string Model => Phone.Settings.Os.Model;
        public static string Manufacturer => Phone.Settings.Os.Manufacturer;
        public static string Brand => Phone.Settings.Os.Brand;
        /// <summary>
        /// Board, Hardware, Host, Id and Serial are fixed strings, not read from the device
        /// settings.
        /// </summary>
        public static string Board => "standin";
        public static string CpuAbi => Phone.Settings.Abi;
        public static string Display => "standin-" + Phone.Settings.Os.Release;
        public static string Hardware => "standin";
        public static string Host => "localhost";
        public static string Id => "STANDIN";
        public static string Product => Phone.Settings.Os.Model;
        public static string Serial => "unknown";
        public static IList<string> SupportedAbis => new[] { Phone.Settings.Abi };

        public static class VERSION
        {
            public static string Release => Phone.Settings.Os.Release;
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)Phone.Settings.Os.Sdk;
        }
    }

    public enum BatteryStatus { Unknown = 1, Charging = 2, Discharging = 3, NotCharging = 4, Full = 5 }
    public enum BatteryPlugged { Ac = 1, Usb = 2, Wireless = 4 }

    public static class BatteryManager
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraStatus = "status";
        public const string ExtraPlugged = "plugged";

        /// <summary>The battery's state from the device settings, as the sticky broadcast carries it.</summary>
        internal static Content.Intent StickyIntent()
        {
            var battery = Phone.Settings.Battery;
            var intent = new Content.Intent(Content.Intent.ActionBatteryChanged);
            intent.PutExtra(ExtraLevel, battery.Percent);
            intent.PutExtra(ExtraScale, 100);
            intent.PutExtra(ExtraStatus, (int)(BatteryStatus)Enum.Parse(typeof(BatteryStatus), battery.Status, true));
            intent.PutExtra(ExtraPlugged, battery.PowerSource == "Battery" ? 0 : (int)(BatteryPlugged)Enum.Parse(typeof(BatteryPlugged), battery.PowerSource, true));
            return intent;
        }
    }

    public static class Process
    {
        public static int MyPid() => Phone.Pid;
        /// <summary>Ends the app (its activities and services), never the host process.</summary>
        public static void KillProcess(int pid) { if (pid == Phone.Pid) Phone.KillApp(); }
    }
}
