// Stand-in for the Android support library (Xamarin.Android.Support bindings): permission checks and
// requests against the device's granted list (a request is a system dialog to answer), notification
// builder, in-process local broadcasts, and the pull-to-refresh layout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.StandIn;

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults);
        }

        /// <summary>
        /// Asks the user (the system's permission screen, a dialog "Allow"/"Deny"); the answer goes to the activity's
        /// OnRequestPermissionsResult if it still runs. A NoHistory activity is left for that screen, and so finishes.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) activity.Finish();
            // The dialog is shown even when every permission is already granted or missing from
            // the manifest, where Android answers those requests without asking.
            var dialog = new DialogRecord { Title = "Allow " + AppResources.PackageName + " to use these permissions?", Message = string.Join("\n", permissions) };
            void Answer(bool allow)
            {
                if (allow)
                {
                    var granted = Phone.Settings.PermissionsGranted;
                    if (granted != null) granted.AddRange(permissions.Except(granted));
                }
                var results = permissions.Select(p => Phone.Settings.IsGranted(p) ? Permission.Granted : Permission.Denied).ToArray();
                if (!activity.IsDestroyed) activity.DeliverPermissions(requestCode, permissions, results);
            }
            dialog.AddButton("Allow", () => Answer(true));
            dialog.AddButton("Deny", () => Answer(false));
            Phone.AddDialog(dialog);
        }
    }

    public class NotificationCompat
    {
        public class InboxStyle : Java.Lang.Object
        {
            internal readonly List<string> Lines = new List<string>();
            internal string Summary;
            public InboxStyle AddLine(string line) { Lines.Add(line); return this; }
            public InboxStyle SetSummaryText(string text) { Summary = text; return this; }
        }

        public class Builder : Java.Lang.Object
        {
            readonly NotificationRecord _n = new NotificationRecord();
            public Builder(Context context) { }
            /// <summary>
            /// The icon is dropped and never required, where Android rejects a notification posted
            /// without a valid small icon.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _n.AutoCancel = autoCancel; return this; }
            /// <summary>
            /// Color, visibility, vibration, priority, category, defaults and the full-screen
            /// intent are accepted and dropped here.
            /// </summary>
            public Builder SetColor(int argb) => this;
            public Builder SetStyle(InboxStyle style) { _n.Lines = style.Lines.ToList(); _n.Summary = style.Summary; return this; }
            public Builder SetVisibility(int visibility) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder SetCategory(string category) => this;
            public Builder SetChannelId(string channelId) { _n.ChannelId = channelId; return this; }
            public Builder SetDefaults(int defaults) => this;
            public Builder SetFullScreenIntent(PendingIntent intent, bool highPriority) => this;
            public Notification Build() => new Notification { Record = _n };
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Phone.Settings.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }

    public class LocalBroadcastManager : Java.Lang.Object
    {
        static readonly LocalBroadcastManager Instance = new LocalBroadcastManager();
        public static LocalBroadcastManager GetInstance(Context context) => Instance;

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Phone.Sync) Phone.Receivers.Add((receiver, filter, true, null));
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Phone.Sync) Phone.Receivers.RemoveAll(r => r.receiver == receiver && r.local);
        }

        /// <summary>
        /// Always returns true, where Android returns true only if at least one registered receiver
        /// matched the intent.
        /// </summary>
        public bool SendBroadcast(Intent intent) { Phone.Deliver(intent, true); return true; }
    }
}

namespace Android.Support.V4.Widget
{
    public class SwipeRefreshLayout : Views.ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public int[] ColorSchemeColors { get; private set; }
        public int Size { get; private set; }
        public void SetColorSchemeColors(params int[] colors) => ColorSchemeColors = colors;
        public void SetSize(int size) => Size = size;
    }
}
