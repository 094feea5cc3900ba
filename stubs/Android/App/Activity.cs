// Stand-in for Android.App activities (Mono.Android): StartActivity creates the activity, hands it the
// Intent and runs its lifecycle on the main thread; Finish ends it and resumes the one below.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.OS;
using Android.StandIn;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    public class Activity : Context
    {
        enum State { New, Resumed, Paused, Stopped, Destroyed }
        State _state;
        internal Activity Caller;
        internal int RequestCode = -1;
        Result _result = Result.Canceled;

        public Intent Intent { get; set; }
        public Views.Window Window { get; } = new Views.Window();
        public bool IsFinishing { get; private set; }
        public bool IsDestroyed => _state == State.Destroyed;
        internal bool IsStopped => _state == State.Stopped;
        public override Context ApplicationContext => Application.Context;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }
        public virtual void OnBackPressed() => Finish();

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread) action(); else Phone.Post(action);
        }

        public void SetResult(Result result) { _result = result; }

        public void StartActivityForResult(Intent intent, int requestCode) => ActivityLauncher.Start(this, intent, requestCode);

        public override void StartActivity(Intent intent) => ActivityLauncher.Start(this, intent, -1);

        public void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Phone.Post(() => ActivityLauncher.Finish(this, _result));
        }

        internal void DeliverResult(int requestCode, Result result, Intent data) => OnActivityResult(requestCode, result, data);
        internal void DeliverPermissions(int requestCode, string[] permissions, Content.PM.Permission[] results) => OnRequestPermissionsResult(requestCode, permissions, results);

        internal void PerformCreate() { OnCreate(null); if (!IsFinishing) { OnStart(); PerformResume(); } }
        internal void PerformResume() { if (_state != State.Resumed && !IsDestroyed) { _state = State.Resumed; OnResume(); } }
        internal void PerformPause() { if (_state == State.Resumed) { _state = State.Paused; OnPause(); } }
        internal void PerformStop() { PerformPause(); if (_state == State.Paused) { _state = State.Stopped; OnStop(); } }
        internal void PerformDestroy() { if (IsDestroyed) return; PerformStop(); _state = State.Destroyed; OnDestroy(); }
    }

    static class ActivityLauncher
    {
        /// <summary>An explicit intent starts one of the app's activities; any other opens another app or system screen.</summary>
        internal static void Start(Context from, Intent intent, int requestCode)
        {
            Phone.Post(() =>
            {
                // Only the intent's component type is checked, so an implicit intent never starts
                // one of the app's own activities here, even when an IntentFilterAttribute matches
                // its action. Android resolves implicit intents against the app's own filters as
                // well as other apps', and throws ActivityNotFoundException when nothing matches.
                if (intent.ComponentType == null || !typeof(Activity).IsAssignableFrom(intent.ComponentType))
                {
                    Phone.AddExternal(intent);
                    return;
                }
                var previous = Phone.CurrentActivity;
                if ((intent.Flags & ActivityFlags.ClearTop) != 0)
                {
                    var existing = Phone.Activities.LastOrDefault(a => a.GetType() == intent.ComponentType);
                    if (existing != null)
                        foreach (var a in Phone.Activities.SkipWhile(a => a != existing).Reverse()) Remove(a);
                    previous = Phone.CurrentActivity;
                }
                var activity = (Activity)Activator.CreateInstance(intent.ComponentType, true);
                activity.Intent = intent;
                activity.Caller = from as Activity;
                activity.RequestCode = requestCode;
                previous?.PerformPause();
                lock (Phone.Sync) Phone.ActivityStack.Add(activity);
                activity.PerformCreate();
                if (previous != null && Phone.Activities.Contains(previous))
                {
                    previous.PerformStop();
                    // A NoHistory activity leaves the stack once the user leaves it.
                    if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) previous.Finish();
                }
            });
        }

        static void Remove(Activity activity)
        {
            activity.PerformDestroy();
            lock (Phone.Sync) Phone.ActivityStack.Remove(activity);
        }

        internal static void Finish(Activity activity, Result result)
        {
            bool wasTop = Phone.CurrentActivity == activity;
            Remove(activity);
            // The caller always gets null as the result data here, since SetResult takes only a
            // code; Android passes the caller the Intent given to setResult(int, Intent).
            if (activity.Caller != null && activity.RequestCode >= 0 && !activity.Caller.IsDestroyed)
                activity.Caller.DeliverResult(activity.RequestCode, result, null);
            if (wasTop) Phone.CurrentActivity?.PerformResume();
        }
    }

    public class Application : Context
    {
        static readonly Application Instance = new Application();
        public static Context Context => Instance;
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public virtual OS.IBinder OnBind(Intent intent) => null;
        public virtual void OnDestroy() { }
    }

    public enum StartCommandResult { NotSticky = 2, Sticky = 1, RedeliverIntent = 3 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public class MemoryInfo : Java.Lang.Object
        {
            public long TotalMem { get; internal set; }
            public long AvailMem { get; internal set; }
        }

        public void GetMemoryInfo(MemoryInfo info)
        {
            // Available memory is always half the total here, a fixed ratio; Android reports the
            // memory that is actually free.
            info.TotalMem = Phone.Settings.RamMb * 1048576L;
            info.AvailMem = info.TotalMem / 2;
        }
    }
}

namespace Android.OS
{
    public interface IBinder { }
}
