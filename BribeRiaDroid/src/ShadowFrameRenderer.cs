/*
 * Makes every ShadowFrame on Android use the shadow drawable as its background. The drawable is
 * applied only after the base frame renderer has handled the element change.
 */
using System;
using Android.Content;
using BribeRia.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BribeRia.ModelClasses.ShadowFrame), typeof(BribeRia.Droid.ShadowFrameRenderer))]


namespace BribeRia.Droid
{
    public class ShadowFrameRenderer: FrameRenderer
    {      
        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            try
            {
                // The base call runs first, so the shadow resource set below is the last
                // background applied and the one that stays.
                base.OnElementChanged(e);
                // NewElement is null when the renderer is being detached from its element, so the
                // background is set only when a frame is attached.
                if (e.NewElement != null)
                {
                    ViewGroup.SetBackgroundResource(Resource.Drawable.shadow);
                }
            }
            catch(Exception ex)
            {                
            }
        }
    }
}
