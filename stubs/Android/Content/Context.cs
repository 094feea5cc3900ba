// Stand-in for Android.Content (Mono.Android): Context (system services, receivers, preferences,
// resources, starting activities and services), Intent, IntentFilter, BroadcastReceiver, preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.StandIn;
using Newtonsoft.Json;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTop = 0x04000000, SingleTop = 0x20000000, NoHistory = 0x40000000, ClearTask = 0x00008000 }

    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";
        public const string LocationService = "location";
        public const string NotificationService = "notification";
        public const string ActivityService = "activity";
        public const string WindowService = "window";

        static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();

        public virtual Context ApplicationContext => Application.Context;
        public string PackageName => AppResources.PackageName;
        public PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public Res.Resources Resources => Res.Resources.Instance;

        public Java.Lang.Object GetSystemService(string name)
        {
            lock (Services)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case ConnectivityService: service = new Net.ConnectivityManager(); break;
                        case TelephonyService: service = new Telephony.TelephonyManager(); break;
                        case LocationService: service = new Locations.LocationManager(); break;
                        case NotificationService: service = new NotificationManager(); break;
                        case ActivityService: service = new ActivityManager(); break;
                        case WindowService: service = new Views.WindowManager(); break;
                        default: return null;
                    }
                    Services[name] = service;
                }
                return service;
            }
        }

        public string GetString(int resId) => Resources.GetString(resId);

        /// <summary>Registers the receiver; for the sticky ACTION_BATTERY_CHANGED it returns the battery's state (receiver may be null).</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => RegisterReceiver(receiver, filter, null, null);

        /// <summary>Only senders holding broadcastPermission reach the receiver.</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, string broadcastPermission, OS.Handler scheduler)
        {
            if (receiver != null) lock (Phone.Sync) Phone.Receivers.Add((receiver, filter, false, broadcastPermission));
            return filter.Matches(new Intent(Intent.ActionBatteryChanged)) ? OS.BatteryManager.StickyIntent() : null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.Sync)
                if (Phone.Receivers.RemoveAll(r => r.receiver == receiver && !r.local) == 0)
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }

        public void SendBroadcast(Intent intent) => Phone.Deliver(intent, false);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void StartActivity(Intent intent) => ActivityLauncher.Start(this, intent, -1);

        public ComponentName StartService(Intent intent)
        {
            // An intent with no explicit component gives null here; Android throws
            // IllegalArgumentException for an implicit service intent.
            if (intent.ComponentType == null) return null;
            Phone.Post(() =>
            {
                Service service;
                lock (Phone.Sync) service = Phone.RunningServices.FirstOrDefault(s => s.GetType() == intent.ComponentType);
                if (service == null)
                {
                    service = (Service)Activator.CreateInstance(intent.ComponentType, true);
                    lock (Phone.Sync) Phone.RunningServices.Add(service);
                    service.OnCreate();
                }
                // The start id is always 1 here; Android gives each start request a new,
                // increasing start id.
                service.OnStartCommand(intent, StartCommandFlags.None, 1);
            });
            return new ComponentName(PackageName, intent.ComponentType.FullName);
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className) { PackageName = package; ClassName = className; }
        public string PackageName { get; }
        public string ClassName { get; }
    }

    public enum StartCommandFlags { None = 0 }

    public class Intent : Java.Lang.Object
    {
        readonly OS.Bundle _extras = new OS.Bundle();
        public Intent() { }
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        public string Action { get; set; }
        public Net.Uri Data { get; set; }
        public string Package { get; set; }
        public ActivityFlags Flags { get; set; }
        /// <summary>The explicit target (activity, service, receiver), if any.</summary>
        public Type ComponentType { get; }
        public OS.Bundle Extras => _extras.Map.Count == 0 ? null : _extras;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri uri) { Data = uri; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, bool value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, int value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { _extras.Put(name, value); return this; }
        public Intent PutExtra(string name, Java.Lang.Object[] value) { _extras.Put(name, value); return this; }
        public string GetStringExtra(string name) => _extras.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => _extras.GetInt(name, defaultValue);
        public bool HasExtra(string name) => _extras.ContainsKey(name);
        public override string ToString() => "Intent { " + (Action ?? ComponentType?.Name) + (Data != null ? " " + Data : "") + " }";
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        public IntentFilter() { }
        public IntentFilter(string action) { _actions.Add(action); }
        internal bool Matches(Intent intent) => intent.Action != null && _actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
        public void ClearAbortBroadcast() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
        /// <summary>The permission a sender must hold.</summary>
        public string Permission { get; set; }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public class IntentSender : Java.Lang.Object
    {
        public class SendIntentException : Java.Lang.Exception
        {
            public SendIntentException(string message) : base(message) { }
        }
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor Remove(string key);
        bool Commit();
        void Apply();
    }

    /// <summary>A preferences file under the app's data folder (shared_prefs/NAME.json).</summary>
    sealed class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string _path;
        readonly Dictionary<string, string> _pending = new Dictionary<string, string>();

        SharedPreferences(string path) { _path = path; }

        /// <summary>
        /// Preferences are a JSON file here, read from disk again on every GetString. Android
        /// stores them as XML under shared_prefs and serves reads from one in-memory copy per name.
        /// </summary>
        internal static SharedPreferences Open(string name) =>
            new SharedPreferences(Path.Combine(Path.GetDirectoryName(Phone.DataDir.TrimEnd('/')), "shared_prefs", name + ".json"));

        Dictionary<string, string> Read()
        {
            lock (Phone.Sync)
                return File.Exists(_path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) : new Dictionary<string, string>();
        }

        public string GetString(string key, string defValue) => Read().TryGetValue(key, out var v) ? v : defValue;
        public ISharedPreferencesEditor Edit() => new SharedPreferences(_path);
        public ISharedPreferencesEditor PutString(string key, string value) { _pending[key] = value; return this; }
        public ISharedPreferencesEditor Remove(string key) { _pending[key] = null; return this; }
        /// <summary>
        /// Apply writes to disk at once and blocks here; Android's apply updates memory at once and
        /// writes to disk in the background.
        /// </summary>
        public void Apply() => Commit();

        public bool Commit()
        {
            lock (Phone.Sync)
            {
                var all = Read();
                foreach (var p in _pending) { if (p.Value == null) all.Remove(p.Key); else all[p.Key] = p.Value; }
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(all, Formatting.Indented));
            }
            _pending.Clear();
            return true;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024, Keyboard = 16, KeyboardHidden = 32 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public int VersionCode { get; internal set; }
    }

    /// <summary>
    /// GetPackageInfo ignores its package name and flags and always describes this app; Android
    /// describes the named package and throws NameNotFoundException when it is not installed.
    /// </summary>
    public class PackageManager : Java.Lang.Object
    {
        /// <summary>Read from the app's own manifest.</summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { PackageName = AppResources.PackageName, VersionName = AppResources.VersionName, VersionCode = AppResources.VersionCode };
    }
}
