// Stand-in for Android.App dialogs and notifications (Mono.Android): a shown dialog or posted
// notification goes to the phone's lists (Phone.Dialogs, Phone.Notifications), where it is answered.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        internal readonly DialogRecord Record = new DialogRecord { IsShowing = false };
        public bool IsShowing => Record.IsShowing;

        public void Show()
        {
            if (Record.IsShowing && Phone.Dialogs.Contains(Record)) return;
            Record.IsShowing = true;
            if (!Phone.Dialogs.Contains(Record)) Phone.AddDialog(Record);
        }

        public void Cancel() => Record.Dismiss();
        public void Dismiss() => Record.Dismiss();
        /// <summary>
        /// The argument is ignored here; Android stores it, and touches outside the dialog then
        /// cancel it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
    }

    public class AlertDialog : Dialog
    {
        public void SetTitle(string title) => Record.Title = title;
        public void SetMessage(string message) => Record.Message = message;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) =>
            Record.AddButton(text, () => handler?.Invoke(this, new DialogClickEventArgs(-1)));

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            public Builder(Context context) { _context = context; }
            public AlertDialog Create() => new AlertDialog();
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        readonly Intent _intent;
        PendingIntent(Intent intent) { _intent = intent; }

        /// <summary>
        /// The request code and flags are ignored here; Android uses them to tell pending intents
        /// apart and to update or cancel an existing one.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);

        public void Send()
        {
            Application.Context.StartActivity(_intent.AddFlags(ActivityFlags.NewTask));
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, UpdateCurrent = 134217728, Immutable = 67108864, CancelCurrent = 268435456 }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
    public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
    public enum NotificationVisibility { Secret = -1, Private = 0, Public = 1 }
    [Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
    public class Notification : Java.Lang.Object
    {
        public const string CategoryCall = "call";
        internal NotificationRecord Record;
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public int LightColor { get; set; }
        /// <summary>
        /// Lights, vibration and the vibration pattern are not recorded in this stub; Android keeps
        /// them as channel settings.
        /// </summary>
        public void EnableLights(bool lights) { }
        public void EnableVibration(bool vibration) { }
        public void SetVibrationPattern(long[] pattern) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        public bool IsNotificationPolicyAccessGranted => Phone.Settings.NotificationPolicyAccess;
        public bool AreNotificationsEnabled() => Phone.Settings.NotificationsEnabled;
        /// <summary>
        /// A second channel with an existing id is dropped here; Android updates that channel's
        /// name and may lower its importance.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { lock (_channels) if (!_channels.ContainsKey(channel.Id)) _channels[channel.Id] = channel; }

        public void Notify(int id, Notification notification)
        {
            if (!AreNotificationsEnabled()) return;
            notification.Record.Id = id;
            Phone.Notify(notification.Record);
        }
    }
}
