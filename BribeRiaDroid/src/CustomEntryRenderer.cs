/*
 * Gives every Xamarin.Forms Entry on Android a white native background by registering this
 * renderer for Entry through the assembly export attribute.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;

[assembly: ExportRenderer(typeof(Entry), typeof(BribeRia.Droid.CustomEntryRenderer))]
namespace BribeRia.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
                Control.SetBackgroundColor(Android.Graphics.Color.White);
        }
    }
}
