// Stand-in for the smaller Mono.Android namespaces the app calls: Android.Runtime, Manifest,
// Resource.Attribute, Graphics.Color, Util (Log, DisplayMetrics), Views, Widget (Toast goes to
// Phone.Toasts; text views and buttons hold their state and draw nothing), Text, Provider.Settings.
using System;
using System.Globalization;
using Android.Content;
using Android.StandIn;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Ids come from the app's generated Resource class as built; nothing to update.</summary>
        public static void UpdateIdValues() { }
    }

    public static class Extensions
    {
        /// <summary>No Java peers here: the object already is the bound type.</summary>
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class => (TResult)(object)instance;
    }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessLocationExtraCommands = "android.permission.ACCESS_LOCATION_EXTRA_COMMANDS";
            public const string AccessWifiState = "android.permission.ACCESS_WIFI_STATE";
            public const string Internet = "android.permission.INTERNET";
            public const string ReceiveBootCompleted = "android.permission.RECEIVE_BOOT_COMPLETED";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string WakeLock = "android.permission.WAKE_LOCK";
            public const string AccessNotificationPolicy = "android.permission.ACCESS_NOTIFICATION_POLICY";
        }
    }

    public static class Resource
    {
        public static class Attribute
        {
            public const int StateEnabled = 16842910;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;
        public Color(int argb) { _argb = argb; }
        public static Color Argb(int a, int r, int g, int b) => new Color((a << 24) | (r << 16) | (g << 8) | b);

        /// <summary>"#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            // A color name such as "red", which Android's parseColor accepts, throws
            // FormatException from uint.Parse here rather than IllegalArgumentException, and hex
            // without the leading '#' is read as a color here, where Android looks such strings up
            // as names.
            var value = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6) value |= 0xFF000000;
            else if (hex.Length != 8) throw new Java.Lang.IllegalArgumentException("Unknown color");
            return new Color(unchecked((int)value));
        }

        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color White => new Color(-1);
        public static implicit operator int(Color c) => c._argb;
        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public enum Format { Translucent = -3 }
}

namespace Android.Util
{
    public static class Log
    {
        /// <summary>
        /// Both methods always return 0, where Android's Log methods return the number of bytes
        /// written.
        /// </summary>
        public static int Debug(string tag, string message) { Console.WriteLine("D/" + tag + ": " + message); return 0; }
        public static int Error(string tag, string message) { Console.Error.WriteLine("E/" + tag + ": " + message); return 0; }
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { NotFocusable = 8, KeepScreenOn = 128, Fullscreen = 1024 }

    public enum WindowManagerTypes { Phone = 2002, ApplicationOverlay = 2038 }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams(int w, int h, WindowManagerTypes type, WindowManagerFlags flags, Graphics.Format format)
        {
            Width = w; Height = h; Type = type; Flags = flags; Format = format;
        }

        public WindowManagerTypes Type { get; }
        public WindowManagerFlags Flags { get; }
        public Graphics.Format Format { get; }
    }

    public interface IWindowManager
    {
        void AddView(View view, ViewGroup.LayoutParams @params);
        void RemoveView(View view);
    }

    /// <summary>Views added through it lie over every app (Phone.WindowViews) until removed.</summary>
    sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        /// <summary>
        /// The layout params are ignored and no overlay-permission check is made, where Android
        /// throws WindowManager.BadTokenException for an overlay window added without that
        /// permission.
        /// </summary>
        public void AddView(View view, ViewGroup.LayoutParams @params) => Phone.AddWindowView(view);
        public void RemoveView(View view) => Phone.RemoveWindowView(view);
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    /// <summary>A native view: it holds what is set on it and draws nothing.</summary>
    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int BackgroundColor { get; private set; }
        public int BackgroundResource { get; private set; }
        public void SetBackgroundColor(Graphics.Color color) => BackgroundColor = color;
        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context) { }

        public class LayoutParams : Java.Lang.Object
        {
            public const int WrapContent = -2;
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }
}

namespace Android.Text
{
    public class TextUtils
    {
        public sealed class TruncateAt : Java.Lang.Object
        {
            TruncateAt(string name) { Name = name; }
            public string Name { get; }
            public static readonly TruncateAt Start = new TruncateAt("START");
            public static readonly TruncateAt Middle = new TruncateAt("MIDDLE");
            public static readonly TruncateAt End = new TruncateAt("END");
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly ToastRecord _record;
        Toast(ToastRecord record, Context context) { _record = record; View = new Views.View(context); }
        public Views.View View { get; }
        public static Toast MakeText(Context context, string text, ToastLength duration) =>
            new Toast(new ToastRecord { Text = text, Long = duration == ToastLength.Long }, context);
        public void Show() { _record.Shown = DateTime.Now; Phone.AddToast(_record); }
    }

    public class TextView : Views.View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public int TextColor { get; private set; }
        public int Lines { get; private set; }
        public global::Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public void SetTextColor(Graphics.Color color) => TextColor = color;
        public void SetLines(int lines) => Lines = lines;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        bool _checked;
        public CompoundButton(Context context) : base(context) { }
        public Content.Res.ColorStateList ButtonTintList { get; set; }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set { if (_checked == value) return; _checked = value; CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
        }

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>The user's click: the button toggles.</summary>
        public bool PerformClick() { Toggle(); return true; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        /// <summary>A checked radio button stays checked when clicked.</summary>
        public override void Toggle() { if (!Checked) base.Toggle(); }
    }

    public class ImageView : Views.View
    {
        public ImageView(Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class ListView : Views.ViewGroup
    {
        public ListView(Context context) : base(context) { }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageOverlayPermission = "android.settings.action.MANAGE_OVERLAY_PERMISSION";
        public const string ActionDateSettings = "android.settings.DATE_SETTINGS";
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
        public static bool CanDrawOverlays(Context context) => Phone.Settings.CanDrawOverlays;
    }
}

namespace Android.Media
{
    internal static class Placeholder { }
}

namespace Android.Telephony.Gsm
{
    internal static class Placeholder { }
}

namespace Android.Support.V4.View
{
    internal static class Placeholder { }
}
