/*
 * Registers an Android renderer for MultiLineLabel that shows the label's text on exactly two
 * lines and ends any overflow with an ellipsis.
 */
using Android.Content;
using BribeRia.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BribeRia.ModelClasses;
using Android.Widget;
using Android.Text;

[assembly: ExportRenderer(typeof(MultiLineLabel), typeof(MultiLineLabelRendererDroid))]
namespace BribeRia.Droid.Renderers
{
    public class MultiLineLabelRendererDroid : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            // The base call creates the native TextView in Control, so the line count and ellipsis
            // can only be applied after it returns.
            base.OnElementChanged(e);
            MultiLineLabel label = (MultiLineLabel)Element;

            Control.SetLines(2);
            Control.Ellipsize = Android.Text.TextUtils.TruncateAt.End;

        }
    }
}
