// Stand-in for Android.Content.Res (Mono.Android): the app's resources, read from its own
// Resources/values, and the screen's display metrics from the device settings.
using Android.StandIn;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message) { }
        }

        public string GetString(int id) => AppResources.GetString(id);
        public Graphics.Color GetColor(int id) => Graphics.Color.ParseColor(AppResources.GetColor(id));
        public int[] GetIntArray(int id) => AppResources.GetIntArray(id);

        /// <summary>
        /// A new object is built on every read here; Android returns the same DisplayMetrics
        /// instance.
        /// </summary>
        public Util.DisplayMetrics DisplayMetrics => new Util.DisplayMetrics
        {
            WidthPixels = Phone.Settings.Screen.WidthPixels,
            HeightPixels = Phone.Settings.Screen.HeightPixels,
            Density = Phone.Settings.Screen.Density
        };
    }

    public class ColorStateList : Java.Lang.Object
    {
        public ColorStateList(int[][] states, int[] colors) { States = states; Colors = colors; }
        public int[][] States { get; }
        public int[] Colors { get; }
    }
}
