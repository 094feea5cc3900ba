// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init puts Forms on the phone's main thread (a
// plain IPlatformServices: timers, named sizes, RuntimePlatform "Android") and registers the
// [assembly: Dependency] and ExportRenderer types; LoadApplication runs the app and, as a device's
// renderers would, sends Appearing/Disappearing as the shown pages change, puts page alerts among the
// phone's dialogs, and makes the exported renderers for the views shown (they draw nothing).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.StandIn;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static global::Android.Content.Context Context { get; private set; }
        public static bool IsInitialized { get; private set; }

        public static void Init(global::Android.Content.Context activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized) return;
            Device.PlatformServices = new Platform.Android.PhonePlatformServices();
            Device.Info = new Platform.Android.PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, Platform.Android.PhoneResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            IsInitialized = true;
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    sealed class PhonePlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
        /// <summary>
        /// Always Light, where Android reads the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);
        public Ticker CreateTicker() => new PhoneTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        /// <summary>The sizes (sp) of Android's text appearances.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default, where Android resolves named system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
            new System.Net.Http.HttpClient(new global::Xamarin.Android.Net.AndroidClientHandler()).GetStreamAsync(uri);
        /// <summary>
        /// Throws where Android returns the app's isolated store, so any Forms code that needs
        /// per-app file storage fails here.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => global::Android.App.Application.Context.StartActivity(new global::Android.Content.Intent("android.intent.action.VIEW", global::Android.Net.Uri.Parse(uri.ToString())));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            void Tick() { if (callback()) Phone.Post(Tick, (long)interval.TotalMilliseconds); }
            Phone.Post(Tick, (long)interval.TotalMilliseconds);
        }

        public void QuitApplication() => (Forms.Context as global::Android.App.Activity)?.Finish();

        /// <summary>No native views: a view asks for a line of text's size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 200), Math.Min(heightConstraint, 20)));
    }

    sealed class PhoneTicker : Ticker
    {
        bool _enabled;
        /// <summary>
        /// Ticks are posted every 16 ms on the phone's queue rather than being tied to the
        /// display's frame timing as on Android.
        /// </summary>
        protected override void EnableTimer() { _enabled = true; Phone.Post(Tick, 16); }
        protected override void DisableTimer() => _enabled = false;
        void Tick() { if (!_enabled) return; SendSignals(); Phone.Post(Tick, 16); }
    }

    sealed class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(Phone.Settings.Screen.WidthPixels, Phone.Settings.Screen.HeightPixels);
        public override Size ScaledScreenSize => new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
        public override double ScalingFactor => Phone.Settings.Screen.Density;
    }

    sealed class PhoneResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// The dictionary is empty, so keys such as the device text styles that Android's provider
        /// fills in are absent here.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>What the phone's renderers do for the running app: which pages are shown, and their views' renderers.</summary>
    public static class PhonePlatform
    {
        static Application _app;
        static List<Page> _shown = new List<Page>();
        static readonly HashSet<Element> Watched = new HashSet<Element>();
        static readonly ConditionalWeakTable<Element, IVisualElementRenderer> Renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        static bool _refreshQueued;
        static readonly PropertyInfo PlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

        public static Application App => _app;
        /// <summary>The shown pages, outermost first (main page, detail, navigation top, modal).</summary>
        public static IReadOnlyList<Page> ShownPages => _shown.ToList();

        public static IVisualElementRenderer GetRenderer(Element element) => Renderers.TryGetValue(element, out var r) ? r : null;

        /// <summary>A new boot; with locationListeners false (a new app loaded in the running
        /// process) the location listeners the app registered before loading it stay.</summary>
        internal static void Reset(bool locationListeners = true)
        {
            if (_app != null) MessagingCenter.Unsubscribe<Page, AlertArguments>(_app, Page.AlertSignalName);
            if (_app != null) MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(_app, Page.ActionSheetSignalName);
            _app = null; _shown = new List<Page>(); Watched.Clear();
            if (locationListeners) global::Android.Locations.LocationManager.Reset();
        }

        internal static void Load(Application app)
        {
            Reset(false);
            _app = app;
            MessagingCenter.Subscribe<Page, AlertArguments>(app, Page.AlertSignalName, (page, args) =>
            {
                var dialog = new DialogRecord { Title = args.Title, Message = args.Message };
                if (args.Accept != null) dialog.AddButton(args.Accept, () => args.SetResult(true));
                dialog.AddButton(args.Cancel, () => args.SetResult(false));
                Phone.AddDialog(dialog);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(app, Page.ActionSheetSignalName, (page, args) =>
            {
                var dialog = new DialogRecord { Title = args.Title };
                foreach (var b in args.Buttons ?? Enumerable.Empty<string>()) { var text = b; dialog.AddButton(text, () => args.SetResult(text)); }
                if (args.Destruction != null) dialog.AddButton(args.Destruction, () => args.SetResult(args.Destruction));
                if (args.Cancel != null) dialog.AddButton(args.Cancel, () => args.SetResult(args.Cancel));
                Phone.AddDialog(dialog);
            });
            app.ModalPushed += (s, e) => QueueRefresh();
            app.ModalPopped += (s, e) => QueueRefresh();
            Watch(app);
            app.SendStart();
            Refresh();
        }

        static void Watch(Element e)
        {
            if (!Watched.Add(e)) return;
            e.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == "MainPage" || a.PropertyName == "Detail" || a.PropertyName == "CurrentPage" || a.PropertyName == "IsPresented") QueueRefresh();
            };
            if (e is NavigationPage nav) { nav.Pushed += (s, a) => QueueRefresh(); nav.Popped += (s, a) => QueueRefresh(); nav.PoppedToRoot += (s, a) => QueueRefresh(); }
            if (e is Page page) page.DescendantAdded += (s, a) => { if (_shown.Contains(page)) Phone.Post(() => MakeRenderers(a.Element)); };
        }

        static void QueueRefresh()
        {
            // Many property changes in one pass share a single posted Refresh, because the flag
            // stays set until that posted refresh runs.
            if (_refreshQueued) return;
            _refreshQueued = true;
            Phone.Post(() => { _refreshQueued = false; Refresh(); });
        }

        static IEnumerable<Page> Shown(Page page)
        {
            if (page == null) yield break;
            yield return page;
            IEnumerable<Page> inner = Enumerable.Empty<Page>();
            if (page is FlyoutPage flyout)
                inner = (flyout.IsPresented ? Shown(flyout.Flyout) : Enumerable.Empty<Page>()).Concat(Shown(flyout.Detail));
            else if (page is NavigationPage nav) inner = Shown(nav.CurrentPage);
            else if (page is MultiPage<Page> multi) inner = Shown(multi.CurrentPage);
            foreach (var p in inner) yield return p;
        }

        /// <summary>Compares the pages shown now with those shown before and tells each page that came or went.</summary>
        static void Refresh()
        {
            if (_app == null) return;
            var modal = _app.NavigationProxy.ModalStack.LastOrDefault();
            var now = (modal != null ? Shown(modal) : Shown(_app.MainPage)).ToList();
            var gone = _shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !_shown.Contains(p)).ToList();
            _shown = now;
            // Pages that went are told in reverse order, innermost first, before any page that
            // came is told it appears.
            foreach (var p in gone) p.SendDisappearing();
            foreach (var p in now) Watch(p);
            foreach (var p in come)
            {
                // A shown page has its platform: DisplayAlert and DisplayActionSheet reach the dialogs only then.
                PlatformEnabled.SetValue(p, true);
                p.SendAppearing();
                MakeRenderers(p);
            }
        }

        static void MakeRenderers(Element element)
        {
            // Pages never get a renderer here, where Android's platform makes a page renderer for
            // every page; only non-page visual elements whose type has a registered
            // IVisualElementRenderer handler get one, once each.
            if (element is VisualElement ve && !(element is Page) && GetRenderer(element) == null)
            {
                var type = Registrar.Registered.GetHandlerType(element.GetType());
                if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
                    Renderers.Add(element, renderer);
                    renderer.SetElement(ve);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                    if (!(child is Page)) MakeRenderers(child);
        }
    }
}
