/*
 * Sets the colours and size of the pull-to-refresh spinner for every Xamarin.Forms ListView on
 * Android. The base renderer keeps that spinner in a private field, so this code reaches it by
 * reflection.
 */
using System;
using System.Linq;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using SupportSwipeRefreshLayout = Android.Support.V4.Widget.SwipeRefreshLayout;

[assembly: ExportRenderer(typeof(ListView), typeof(BribeRia.Droid.CustomListViewRenderer))]
namespace BribeRia.Droid
{
    public class CustomListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                var fields = typeof(ListViewRenderer).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                // First() throws when the base renderer has no field named _refresh, and the
                // ListView then fails to render.
                var refresher = (SupportSwipeRefreshLayout)fields.First(x => x.Name == "_refresh").GetValue(this);
                refresher.SetColorSchemeColors(Context.Resources.GetIntArray(Resource.Array.refresh_colors));
                refresher.SetSize(40);
            }
        }
    }
}
