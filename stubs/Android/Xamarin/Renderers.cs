// Stand-in for the renderer base classes of Xamarin.Forms.Platform.Android and
// Xamarin.Forms.Maps.Android: they hold their element and native control, pass element changes on to
// the app's renderers, and draw nothing. FormsAppCompatActivity loads the app on the phone.
using System;
using System.ComponentModel;
using Android.Gms.Maps;
using Android.OS;
using Android.StandIn;
using AView = Android.Views.View;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// SetElement unhooks PropertyChanged from the old element, hooks it on the new one, then calls
    /// OnElementChanged with both, so the Entry, Label, ListView and Map renderers create their
    /// native control when the first non-null element arrives.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public global::Android.Views.ViewGroup ViewGroup => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnPropertyChanged;
            Element = (TElement)element;
            if (Element != null) Element.PropertyChanged += OnPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }

        public TNativeView Control { get; private set; }
        protected void SetNativeControl(TNativeView control) => Control = control;
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null) SetNativeControl(new global::Android.Widget.EditText(Context));
            // Only Text reaches the EditText in this stub, whereas the Xamarin.Forms EntryRenderer
            // also applies placeholder, colour, font and keyboard settings.
            if (Control != null && e.NewElement != null) Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null) Control.Text = Element.Text;
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null) SetNativeControl(new global::Android.Widget.TextView(Context));
            // Likewise only Text reaches the TextView, unlike Xamarin.Forms, which also applies
            // colour, font and alignment.
            if (Control != null && e.NewElement != null) Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName && Control != null) Control.Text = Element.Text;
        }
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        global::Android.Support.V4.Widget.SwipeRefreshLayout _refresh;

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new global::Android.Widget.ListView(Context));
                _refresh = new global::Android.Support.V4.Widget.SwipeRefreshLayout(Context);
            }
        }
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }
        Application _app;
        bool _started;

        protected void LoadApplication(Application application)
        {
            _app = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            PhonePlatform.Load(application);
            _started = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_app != null && _started) _app.SendResume();
        }

        protected override void OnPause()
        {
            if (_app != null) _app.SendSleep();
            base.OnPause();
        }

        public override void OnBackPressed()
        {
            if (_app?.MainPage != null && _app.MainPage.SendBackButtonPressed()) return;
            base.OnBackPressed();
        }
    }
}

namespace Xamarin.Forms.Maps.Android
{
    using Xamarin.Forms.Platform.Android;

    public class MapRenderer : ViewRenderer<Map, MapView>, IOnMapReadyCallback
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new MapView(Context));
                Control.GetMapAsync(this);
            }
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap map) => OnMapReady(map);
        protected virtual void OnMapReady(GoogleMap map) { }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Only sets IsInitialized and ignores the activity and bundle, whereas Xamarin.Forms.Maps
        /// also initializes the Google Maps SDK for the activity.
        /// </summary>
        public static void Init(global::Android.App.Activity activity, Bundle bundle) => IsInitialized = true;
    }
}
