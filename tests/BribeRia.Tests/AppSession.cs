using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Android.StandIn;
using BribeRia.Droid;
using BribeRia.Server;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app and the phone are full of statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BribeRia.Tests
{
    /// <summary>
    /// One run of the app on the stand-in phone against the stand-in server in-process: a fresh data
    /// folder, the hosts map pointed at the server, the icon tapped. The user's steps (type, tap,
    /// the OTP SMS) go through the pages' own handlers on the main thread.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        public const string ActiveDriver = "9000000001";
        public const string InactiveDriver = "9000000003";
        const int PageWait = 30000;

        public ServerHandle Server { get; private set; }
        public string DataDir { get; }
        /// <summary>The session file in the Personal folder (the app's files folder).</summary>
        public string TempFile => Path.Combine(DataDir, "OTTempfile.XML");

        AppSession(ServerHandle server, string dataDir)
        {
            Server = server;
            DataDir = dataDir;
        }

        /// <summary>Starts the server (seed.json, or the seed file given), boots the phone with a fresh data folder and taps the icon.</summary>
        public static AppSession Start(string seedPath = null, Action<DeviceSettings> device = null)
        {
            var server = ServerHost.StartAsync("http://127.0.0.1:0", seedPath).GetAwaiter().GetResult();
            var session = new AppSession(server, Path.Combine(Path.GetTempPath(), "briberia-test-" + Guid.NewGuid().ToString("N"), "files"));
            session.Launch(device);
            return session;
        }

        /// <summary>A copy of the server's seed.json with the given changes, in a temp file; its path for Start.</summary>
        public static string Seed(Action<JsonObject> edit)
        {
            JsonObject seed;
            using (var stream = typeof(ServerHost).Assembly.GetManifestResourceStream("seed.json"))
                seed = JsonNode.Parse(stream).AsObject();
            edit(seed);
            var path = Path.Combine(Path.GetTempPath(), "briberia-seed-" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, seed.ToJsonString());
            return path;
        }

        /// <summary>Boots the phone again on the same data folder (the session file stays) and taps the icon: the next start.</summary>
        public void Launch(Action<DeviceSettings> device = null)
        {
            var settings = DeviceSettings.Load();
            settings.Hosts["services.example"] = Server.BaseAddress.ToString().TrimEnd('/');
            device?.Invoke(settings);
            Phone.Boot(settings, DataDir);
            NewProcess();
            Phone.RunOnMain(() => { foreach (var p in PopupNavigation.PopupStack.Reverse()) PopupNavigation.RemovePageAsync(p); });
            Phone.TapAppIcon(typeof(SplashActivity).Assembly);
        }

        /// <summary>The back end restarts (its sessions are gone) on a new port; the phone's hosts map follows it.</summary>
        public void RestartServer(string seedPath = null)
        {
            Server.StopAsync().GetAwaiter().GetResult();
            Server = ServerHost.StartAsync("http://127.0.0.1:0", seedPath).GetAwaiter().GetResult();
            Phone.Hosts["services.example"] = Server.BaseAddress.ToString().TrimEnd('/');
        }

        /// <summary>The server's state lock: while the test holds it, the server answers nothing (a back end too slow to answer).</summary>
        public object ServerGate => typeof(ServerState).GetField("gate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Server.State);

        const BindingFlags statics = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// The statics a new process starts with: the head's (its singletons, the cached fix, the trip distance, the push
        /// token), the settings, the session's singleton and the database; read as the test assembly loads, before any test.
        /// </summary>
        static readonly Dictionary<FieldInfo, object> Statics = typeof(MainActivity).Assembly.GetTypes()
            .Concat(new[] { typeof(ConfigurationClass.ConfigurationHelper), typeof(ConfigurationClass.TempConfigDetails), typeof(App) })
            .SelectMany(t => t.GetFields(statics | BindingFlags.DeclaredOnly)).Where(f => !f.IsLiteral && !f.IsInitOnly)
            .ToDictionary(f => f, f => f.GetValue(null));

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadStatics() => _ = Statics.Count;

        /// <summary>
        /// What a new app process would start with: those statics at their initial values, and of DependencyService's
        /// implementations only the [assembly: Dependency] ones, none created yet (a RegisterSingleton one is gone until the
        /// app registers it again).
        /// </summary>
        static void NewProcess()
        {
            foreach (var field in Statics) field.Key.SetValue(null, field.Value);
            var implementations = (IDictionary)typeof(DependencyService).GetField("DependencyImplementations", statics).GetValue(null);
            lock (typeof(DependencyService).GetField("s_dependencyLock", statics).GetValue(null))
                foreach (var key in implementations.Keys.Cast<object>().ToList())
                {
                    var data = implementations[key];
                    if (data == null) continue;
                    var implementor = (Type)data.GetType().GetProperty("ImplementorType", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(data);
                    if (implementor == null || implementor.IsInterface || implementor.IsAbstract) implementations.Remove(key);
                    else data.GetType().GetProperty("GlobalInstance", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(data, null);
                }
        }

        #region The screen
        public static T Shown<T>() where T : Page => Phone.RunOnMain(() => PhonePlatform.ShownPages.OfType<T>().LastOrDefault());

        /// <summary>Waits for a page of this type to be shown and returns it.</summary>
        public T WaitForPage<T>(int timeoutMillis = PageWait) where T : Page
        {
            Assert.True(Phone.WaitFor(() => PhonePlatform.ShownPages.OfType<T>().Any(), timeoutMillis),
                typeof(T).Name + " never appeared; shown: " + string.Join(", ", PhonePlatform.ShownPages.Select(p => p.GetType().Name))
                + "; pop-ups: " + string.Join(" | ", PopupNavigation.PopupStack.Select(Text)) + "; crashes: " + string.Join("\n", Phone.Crashes));
            return Shown<T>();
        }

        /// <summary>A named element of a page (x:Name).</summary>
        public static T Named<T>(Page page, string name) where T : Element => Phone.RunOnMain(() => page.FindByName<T>(name));

        /// <summary>Every element under the root, the root first.</summary>
        public static IEnumerable<Element> Descendants(Element root) =>
            new[] { root }.Concat(((IElementController)root).LogicalChildren.SelectMany(Descendants));

        /// <summary>The texts of the labels under the element, joined.</summary>
        public static string Text(Element root) =>
            string.Join(" ", Descendants(root).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));

        public static bool IsShown(VisualElement view) => Phone.RunOnMain(() =>
        {
            for (Element e = view; e is VisualElement v; e = e.Parent) if (!v.IsVisible) return false;
            return true;
        });

        public static PopupPage TopPopup => Phone.RunOnMain(() => PopupNavigation.PopupStack.LastOrDefault());

        /// <summary>Waits for an open pop-up whose text contains the given text.</summary>
        public static PopupPage WaitForPopup(string contains, int timeoutMillis = PageWait)
        {
            Assert.True(Phone.WaitFor(() => PopupNavigation.PopupStack.Any(p => Text(p).Contains(contains)), timeoutMillis),
                "no pop-up \"" + contains + "\"; open: " + string.Join(" | ", PopupNavigation.PopupStack.Select(Text)) + "; crashes: " + string.Join("\n", Phone.Crashes));
            return Phone.RunOnMain(() => PopupNavigation.PopupStack.Last(p => Text(p).Contains(contains)));
        }
        #endregion

        #region The user
        public static void Type(Entry entry, string text) => Phone.RunOnMain(() => { entry.Focus(); entry.Text = text; });

        /// <summary>Taps the button with this text under the element.</summary>
        public static void Tap(Element root, string buttonText)
        {
            var button = Phone.RunOnMain(() => Descendants(root).OfType<Button>().First(b => string.Equals(b.Text, buttonText, StringComparison.OrdinalIgnoreCase)));
            Phone.RunOnMain(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>The login form: types the number and taps Submit; returns the page.</summary>
        public HomePage SubmitNumber(string mobile)
        {
            var home = WaitForPage<HomePage>();
            Assert.True(Phone.WaitFor(() => IsShown(home.FindByName<StackLayout>("slMobNo")), PageWait), "the login form never showed");
            Type(Named<Entry>(home, "txtMobNo"), mobile);
            Tap(home, "SUBMIT");
            return home;
        }

        /// <summary>After Submit: waits for the countdown and the server's OTP SMS, and returns its text.</summary>
        public string WaitForOtpSms(HomePage home, string mobile, int count = 1)
        {
            Assert.True(Phone.WaitFor(() => Server.State.Outbox.Count(m => m.Kind == "SMS" && m.Mobile == mobile) >= count
                && Named<Label>(home, "lblOTP").Text == "Waiting for OTP....." && IsShown(home.FindByName<StackLayout>("slGrids")), PageWait),
                "no OTP countdown; pop-ups: " + string.Join(" | ", PopupNavigation.PopupStack.Select(Text)));
            return Server.State.LastSms(mobile);
        }

        /// <summary>The OTP SMS with another code in place of the server's.</summary>
        public static string WithWrongOtp(string sms) => new Regex("\\d+").Replace(sms, "0000", 1);

        /// <summary>Signs the driver in as a user does: the number, Submit, the OTP SMS arriving; returns the schedule's drawer page.</summary>
        public XamlFiles.MasterDriver SignIn(string mobile = ActiveDriver)
        {
            var home = SubmitNumber(mobile);
            Phone.ReceiveSms(WaitForOtpSms(home, mobile));
            Assert.True(Phone.WaitFor(() => PhonePlatform.ShownPages.OfType<XamlFiles.RideSchedule>().Any(), PageWait),
                "no schedule after the OTP; pop-ups: " + string.Join(" | ", PopupNavigation.PopupStack.Select(Text)) + "; crashes: " + string.Join("\n", Phone.Crashes)
                + "; session file: " + (File.Exists(TempFile) ? File.ReadAllText(TempFile).Substring(0, 300) : "none") + "; log: " + string.Join("\n", Server.State.Received.Select(r => r.Json.Substring(0, Math.Min(400, r.Json.Length)))));
            Settle();
            return Phone.RunOnMain(() => PhonePlatform.ShownPages.OfType<XamlFiles.MasterDriver>().Last());
        }

        /// <summary>
        /// Waits until the app's work in flight has ended: no server call (they all pass the one shared
        /// ServiceOutput) after the main thread has run what was due, three times in a row.
        /// </summary>
        public static void Settle(int timeoutMillis = 15000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            for (int quiet = 0; quiet < 3 && DateTime.UtcNow < until; System.Threading.Thread.Sleep(150))
            {
                Phone.RunOnMain(() => { });
                bool free = System.Threading.Monitor.TryEnter(ModelClasses.ServiceOutput.ServiceInstance, 0);
                if (free) System.Threading.Monitor.Exit(ModelClasses.ServiceOutput.ServiceInstance);
                quiet = free ? quiet + 1 : 0;
            }
        }
        #endregion

        #region Lists and taps (trip flow)
        /// <summary>A view a page builds in code (a field, not x:Name).</summary>
        public static T Field<T>(Page page, string name) where T : Element =>
            (T)page.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(page);

        /// <summary>The views of a list's rows, as its template built them.</summary>
        public static List<View> Rows(ListView list) => Phone.RunOnMain(() => list.TemplatedItems.OfType<ViewCell>().Select(c => c.View).ToList());

        /// <summary>Taps a view's first tap gesture, as a finger on it.</summary>
        public static void TapView(View view) => Phone.RunOnMain(() => view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view));

        /// <summary>Taps the image showing this file under the element (an icon with a tap gesture).</summary>
        public static void TapImage(Element root, string file) =>
            TapView(Phone.RunOnMain(() => Descendants(root).OfType<Image>().First(i => (i.Source as FileImageSource)?.File == file && i.GestureRecognizers.Count > 0)));

        /// <summary>Signs in and taps the trip's card on the schedule; returns the page it opened.</summary>
        public T OpenTrip<T>(string tripNumber, bool signIn = true) where T : Page
        {
            if (signIn) SignIn();
            var list = Field<ListView>(WaitForPage<XamlFiles.RideSchedule>(), "lstSheduled");
            // A card can be tapped once the list shows (a load hides it behind its loader).
            Assert.True(Phone.WaitFor(() => list.TemplatedItems.Any(c => (c.BindingContext as ModelClasses.TripDetailsViewModel)?.TripNumber == tripNumber) && IsShown(list), PageWait), "no card for trip " + tripNumber);
            // One look at the rows: a reload between two would leave a card without its trip.
            TapView(Phone.RunOnMain(() => Rows(list).First(r => (r.BindingContext as ModelClasses.TripDetailsViewModel)?.TripNumber == tripNumber)));
            Assert.True(Phone.WaitFor(() => PhonePlatform.ShownPages.LastOrDefault() is T, PageWait), typeof(T).Name + " never appeared");
            var page = Shown<T>();
            Assert.True(Phone.WaitFor(() => IsShown(page.FindByName<StackLayout>("ParentStack")), PageWait), typeof(T).Name + " never loaded");
            return page;
        }

        /// <summary>Waits for an open dialog (DisplayAlert, action sheet) whose title or message contains the text, and taps a button.</summary>
        public static void Answer(string contains, string button)
        {
            Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => (d.Title + " " + d.Message).Contains(contains))),
                "no dialog \"" + contains + "\"; open: " + string.Join(" | ", Phone.OpenDialogs) + "; pop-ups: " + string.Join(" | ", PopupNavigation.PopupStack.Select(Text)));
            Phone.RunOnMain(() => Phone.OpenDialogs.Last(d => (d.Title + " " + d.Message).Contains(contains))).Tap(button);
        }
        #endregion

        public void Dispose()
        {
            Settle();
            Server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(Path.GetDirectoryName(DataDir), true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        #region Profile, specifications, calls
        /// <summary>Picks an entry of the drawer, as a tap on its row does.</summary>
        public static void Pick(XamlFiles.MasterDriver master, string title) =>
            Phone.RunOnMain(() => Named<ListView>(master, "navigationDrawerList").SelectedItem = master.menuList.First(i => i.Title == title));

        /// <summary>The row of a list as its template built it.</summary>
        public static View Row(ListView list, int index) => Phone.RunOnMain(() => ((ViewCell)list.TemplatedItems[index]).View);

        /// <summary>The shown label texts under the element, joined with " | ".</summary>
        public static string ShownText(Element root) => Phone.RunOnMain(() =>
            string.Join(" | ", Descendants(root).OfType<Label>().Where(l => !string.IsNullOrEmpty(l.Text) && IsShown(l)).Select(l => l.Text)));

        /// <summary>Taps the first view under the element (itself first) that takes a tap.</summary>
        public static void TapFirst(Element root) => Phone.RunOnMain(() =>
        {
            var view = Descendants(root).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        });
        #endregion
    }
}
