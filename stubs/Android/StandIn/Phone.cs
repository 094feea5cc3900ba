// Stand-in device: the phone itself. It boots from the device settings, runs the app's main thread,
// starts activities and services, delivers broadcasts, location fixes, SMS and pushes, and keeps the
// toasts, dialogs and notifications it shows where the launcher and tests read and answer them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.StandIn
{
    public static class Phone
    {
        internal static readonly object Sync = new object();
        static DeviceSettings _settings;

        public static DeviceSettings Settings
        {
            get { lock (Sync) return _settings ?? (_settings = DeviceSettings.Load()); }
            set { lock (Sync) _settings = value; }
        }

        /// <summary>Host name → base address; requests to those hosts go there (AndroidClientHandler).</summary>
        public static IDictionary<string, string> Hosts => Settings.Hosts;
        public static Looper MainLooper => Looper.MainLooper;
        public static int Pid { get; } = 4242;
        /// <summary>The installed app (the head assembly): its activities, receivers, services and resources.</summary>
        public static Assembly AppAssembly { get; internal set; }
        public static string DataDir { get; private set; }
        public static bool AppKilled { get; private set; }

        internal static readonly List<Activity> ActivityStack = new List<Activity>();
        internal static readonly List<Service> RunningServices = new List<Service>();
        /// <summary>Registered receivers; permission: what a sender must hold to reach the receiver (null: anyone).</summary>
        internal static readonly List<(BroadcastReceiver receiver, IntentFilter filter, bool local, string permission)> Receivers = new List<(BroadcastReceiver, IntentFilter, bool, string)>();
        static readonly List<ToastRecord> _toasts = new List<ToastRecord>();
        static readonly List<DialogRecord> _dialogs = new List<DialogRecord>();
        static readonly List<NotificationRecord> _notifications = new List<NotificationRecord>();
        static readonly List<Intent> _external = new List<Intent>();
        static readonly List<Views.View> _windowViews = new List<Views.View>();
        static readonly List<System.Exception> _crashes = new List<System.Exception>();

        public static IReadOnlyList<Activity> Activities { get { lock (Sync) return ActivityStack.ToList(); } }
        public static Activity CurrentActivity { get { lock (Sync) return ActivityStack.LastOrDefault(); } }
        public static IReadOnlyList<ToastRecord> Toasts { get { lock (Sync) return _toasts.ToList(); } }
        /// <summary>Every dialog shown, oldest first; the open ones have IsShowing.</summary>
        public static IReadOnlyList<DialogRecord> Dialogs { get { lock (Sync) return _dialogs.ToList(); } }
        public static IReadOnlyList<DialogRecord> OpenDialogs { get { lock (Sync) return _dialogs.Where(d => d.IsShowing).ToList(); } }
        /// <summary>Notifications in the shade (a tapped auto-cancel one leaves it).</summary>
        public static IReadOnlyList<NotificationRecord> Notifications { get { lock (Sync) return _notifications.ToList(); } }
        /// <summary>Intents for other apps and system screens (settings, dialer, maps).</summary>
        public static IReadOnlyList<Intent> ExternalIntents { get { lock (Sync) return _external.ToList(); } }
        /// <summary>Views the app put over every app through the window manager (a floating icon).</summary>
        public static IReadOnlyList<Views.View> WindowViews { get { lock (Sync) return _windowViews.ToList(); } }
        /// <summary>The app runs but is not in front (the Home key).</summary>
        public static bool AppInBackground => CurrentActivity?.IsStopped == true;
        /// <summary>Exceptions that would have crashed the app on a phone.</summary>
        public static IReadOnlyList<System.Exception> Crashes { get { lock (Sync) return _crashes.ToList(); } }

        #region Boot and launch
        /// <summary>Boots the phone: settings (file, or given), a fresh app data folder as the app's home, no app running (nothing queued on its main thread).</summary>
        public static void Boot(DeviceSettings settings = null, string dataDir = null)
        {
            Settings = settings ?? DeviceSettings.Load();
            DataDir = dataDir ?? (string.IsNullOrEmpty(Settings.DataDir) ? Path.Combine(Path.GetTempPath(), "briberia-device", "files") : Settings.DataDir);
            Directory.CreateDirectory(DataDir);
            // On the phone the Personal folder is the app's own files folder.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            RunOnMain(() =>
            {
                foreach (var a in ActivityStack.ToList()) a.PerformDestroy();
                foreach (var s in RunningServices.ToList()) s.OnDestroy();
                lock (Sync)
                {
                    ActivityStack.Clear(); RunningServices.Clear(); Receivers.Clear();
                    _toasts.Clear(); _dialogs.Clear(); _notifications.Clear(); _external.Clear(); _windowViews.Clear(); _crashes.Clear();
                    AppKilled = false;
                }
                Gms.Auth.Api.Phone.SmsRetrieverClient.Active = false;
                Xamarin.Forms.Platform.Android.PhonePlatform.Reset();
                // The old process's timers and posts end with it.
                MainLooper.Clear();
            });
        }

        /// <summary>Taps the app's icon: starts its launcher activity ([Activity(MainLauncher = true)]).</summary>
        public static void TapAppIcon(Assembly app)
        {
            AppAssembly = app;
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Application.Context.StartActivity(new Intent(Application.Context, launcher).AddFlags(ActivityFlags.NewTask));
        }

        internal static void KillApp()
        {
            lock (Sync) { AppKilled = true; ActivityStack.Clear(); RunningServices.Clear(); Receivers.Clear(); _windowViews.Clear(); }
        }

        internal static void Crash(System.Exception ex)
        {
            lock (Sync) _crashes.Add(ex);
            Console.Error.WriteLine("[phone] uncaught exception on the main thread: " + ex);
        }
        #endregion

        #region Main thread
        public static void Post(Action action, long delayMillis = 0) => MainLooper.Post(action, delayMillis);

        /// <summary>Runs on the main thread and waits for it (rethrows its exception).</summary>
        public static void RunOnMain(Action action) => RunOn(MainLooper, action);

        public static T RunOnMain<T>(Func<T> func) { T result = default(T); RunOnMain(() => { result = func(); }); return result; }

        internal static void RunOn(Looper looper, Action action)
        {
            if (looper.IsCurrentThread) { action(); return; }
            System.Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(() => { try { action(); } catch (System.Exception ex) { error = ex; } finally { done.Set(); } });
                done.Wait();
            }
            if (error != null) throw new AggregateException(error);
        }

        /// <summary>Waits until the condition (checked on the main thread) holds; false on timeout.</summary>
        public static bool WaitFor(Func<bool> condition, int timeoutMillis = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (DateTime.UtcNow < until)
            {
                if (RunOnMain(condition)) return true;
                Thread.Sleep(20);
            }
            return RunOnMain(condition);
        }

        /// <summary>Waits until the main thread has nothing due to run.</summary>
        public static void WaitIdle(int timeoutMillis = 10000) => WaitFor(() => true, timeoutMillis);
        #endregion

        #region The user and the world
        /// <summary>The Back key: to the top activity.</summary>
        public static void Back() => Post(() => CurrentActivity?.OnBackPressed());

        /// <summary>The Home key: the app's activity goes to the background (paused, stopped).</summary>
        public static void Home() => Post(() => CurrentActivity?.PerformStop());

        /// <summary>The app's icon again: a running app comes back to the front and resumes; a closed one starts (a killed one in a new process: its queued work gone).</summary>
        public static void OpenApp()
        {
            var top = CurrentActivity;
            if (top != null) { Post(top.PerformResume); return; }
            RunOnMain(() => { if (AppKilled) MainLooper.Clear(); AppKilled = false; });
            TapAppIcon(AppAssembly);
        }

        /// <summary>A new GPS fix: to every location listener (platform and fused).</summary>
        public static void SetLocation(double latitude, double longitude, float accuracy = 5, float speed = 0)
        {
            var fix = Settings.Location;
            fix.Latitude = latitude; fix.Longitude = longitude; fix.Accuracy = accuracy; fix.Speed = speed;
            Post(Locations.LocationManager.DeliverFix);
        }

        /// <summary>Location on or off: PROVIDERS_CHANGED to the receivers.</summary>
        public static void SetLocationEnabled(bool enabled)
        {
            Settings.Location.Enabled = enabled;
            Application.Context.SendBroadcast(new Intent("android.location.PROVIDERS_CHANGED"));
            if (enabled) Post(Locations.LocationManager.DeliverFix);
        }

        /// <summary>Network on or off: CONNECTIVITY_CHANGE to the receivers.</summary>
        public static void SetNetwork(bool connected)
        {
            Settings.Network.Connected = connected;
            Application.Context.SendBroadcast(new Intent("android.net.conn.CONNECTIVITY_CHANGE"));
        }

        /// <summary>An incoming SMS: to the SMS Retriever (while started) and to SMS_RECEIVED receivers.</summary>
        public static void ReceiveSms(string text, string from = "VK-ONETRP")
        {
            if (Gms.Auth.Api.Phone.SmsRetrieverClient.Active)
            {
                Gms.Auth.Api.Phone.SmsRetrieverClient.Active = false;
                var retrieved = new Intent(Gms.Auth.Api.Phone.SmsRetriever.SmsRetrievedAction);
                retrieved.PutExtra(Gms.Auth.Api.Phone.SmsRetriever.ExtraStatus, new Gms.Common.Apis.Statuses(Gms.Common.Apis.CommonStatusCodes.Success));
                retrieved.PutExtra(Gms.Auth.Api.Phone.SmsRetriever.ExtraSmsMessage, text);
                Deliver(retrieved, false, Gms.Auth.Api.Phone.SmsRetriever.SendPermission);
            }
            var sms = new Intent("android.provider.Telephony.SMS_RECEIVED");
            sms.PutExtra("pdus", new Java.Lang.Object[] { Java.Lang.Object.Box(Telephony.SmsMessage.ToPdu(from, text)) });
            Application.Context.SendBroadcast(sms);
        }

        /// <summary>A push message from the back end: to the app's messaging service.</summary>
        public static void ReceivePush(IDictionary<string, string> data, string from = "000000000000")
        {
            var type = AppAssembly?.GetTypes().FirstOrDefault(t => typeof(Firebase.Messaging.FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract);
            if (type == null) return;
            Post(() =>
            {
                var service = (Firebase.Messaging.FirebaseMessagingService)Activator.CreateInstance(type, true);
                service.OnCreate();
                service.OnMessageReceived(new Firebase.Messaging.RemoteMessage(from, data));
            });
        }
        #endregion

        #region What the screen shows
        internal static void AddToast(ToastRecord toast) { lock (Sync) _toasts.Add(toast); }
        internal static void AddDialog(DialogRecord dialog) { lock (Sync) _dialogs.Add(dialog); }
        internal static void AddExternal(Intent intent) { lock (Sync) _external.Add(intent); }
        internal static void AddWindowView(Views.View view) { lock (Sync) _windowViews.Add(view); }
        internal static void RemoveWindowView(Views.View view) { lock (Sync) _windowViews.Remove(view); }

        internal static void Notify(NotificationRecord n)
        {
            lock (Sync) { _notifications.RemoveAll(x => x.Id == n.Id); _notifications.Add(n); }
        }

        internal static void Cancel(NotificationRecord n) { lock (Sync) _notifications.Remove(n); }
        #endregion

        #region Broadcasts
        /// <summary>To the receivers whose filter takes the intent and whose permission, if any, the sender holds.</summary>
        internal static void Deliver(Intent intent, bool local, string senderPermission = null)
        {
            Post(() =>
            {
                List<BroadcastReceiver> targets;
                lock (Sync) targets = Receivers.Where(r => r.local == local && r.filter.Matches(intent) && (r.permission == null || r.permission == senderPermission)).Select(r => r.receiver).ToList();
                if (!local && AppAssembly != null)
                {
                    // Receivers the manifest declares ([BroadcastReceiver] with [IntentFilter]) get a new instance.
                    foreach (var t in AppAssembly.GetTypes().Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && t.GetCustomAttribute<BroadcastReceiverAttribute>() is BroadcastReceiverAttribute a && (a.Permission == null || a.Permission == senderPermission)))
                        if (t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)))
                            targets.Add((BroadcastReceiver)Activator.CreateInstance(t, true));
                }
                foreach (var receiver in targets)
                {
                    try { receiver.OnReceive(Application.Context, intent); }
                    catch (System.Exception ex) { Crash(ex); }
                }
            });
        }
        #endregion
    }

    public class ToastRecord
    {
        public string Text { get; internal set; }
        public bool Long { get; internal set; }
        public DateTime Shown { get; internal set; }
        public override string ToString() => Text;
    }

    /// <summary>A dialog on the screen: native AlertDialog, a page's DisplayAlert/ActionSheet or a system prompt.</summary>
    public class DialogRecord
    {
        readonly Dictionary<string, Action> _buttons = new Dictionary<string, Action>();
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public bool IsShowing { get; internal set; } = true;
        public IReadOnlyList<string> Buttons => _buttons.Keys.ToList();

        internal void AddButton(string text, Action onTap) { if (!string.IsNullOrEmpty(text)) _buttons[text] = onTap; }

        /// <summary>Taps a button (by its text) on the main thread; the dialog closes.</summary>
        public void Tap(string button)
        {
            if (!_buttons.TryGetValue(button, out var action)) throw new ArgumentException("No button \"" + button + "\" on dialog \"" + Title + "\"");
            Phone.RunOnMain(() => { IsShowing = false; action?.Invoke(); });
        }

        internal void Dismiss() { IsShowing = false; }
        public override string ToString() => Title + ": " + Message + " [" + string.Join(" | ", Buttons) + "]";
    }

    public class NotificationRecord
    {
        public int Id { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public IReadOnlyList<string> Lines { get; internal set; } = new List<string>();
        public string Summary { get; internal set; }
        public string ChannelId { get; internal set; }
        public bool AutoCancel { get; internal set; }
        internal PendingIntent ContentIntent;

        /// <summary>Taps the notification: sends its content intent; an auto-cancel one leaves the shade.</summary>
        public void Tap()
        {
            if (AutoCancel) Phone.Cancel(this);
            ContentIntent?.Send();
        }

        public override string ToString() => Title + " — " + Text;
    }
}
