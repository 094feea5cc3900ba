/*
 * Keeps a single ImageView that it adds to and removes from the window manager in answer to
 * "ScreenReceiver" messages. OnCreate builds the icon and its layout once and subscribes. ShowIcon
 * turns each message into at most one AddView or RemoveView call by tracking whether the icon is
 * attached. OnDestroy unsubscribes and then takes the icon down.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;

namespace BribeRia.Droid
{
    /// <summary>
    /// The floating app icon over other apps: added through the window manager while the app is in
    /// the background ("ScreenReceiver" Is_Screen_Disabled), removed when it comes back
    /// (Is_Screen_Enabled).
    /// </summary>
    [Service]
    public class FloatingWidgetService : Service
    {
        IWindowManager windowManager;
        ImageView floatingIcon;
        WindowManagerLayoutParams iconParams;
        bool isIconShown;

        public override void OnCreate()
        {
            base.OnCreate();
            // GetSystemService returns a Java object, so it is cast across with JavaCast rather
            // than a C# cast.
            windowManager = GetSystemService(WindowService).JavaCast<IWindowManager>();
            floatingIcon = new ImageView(this);
            floatingIcon.SetImageResource(Resource.Drawable.caricon);
            // From API 26 (Android 8.0) a view over other apps must be an application overlay.
            var overlayType = Build.VERSION.SdkInt >= BuildVersionCodes.O ? WindowManagerTypes.ApplicationOverlay : WindowManagerTypes.Phone;
            // NotFocusable keeps key input with whatever app lies underneath. Translucent lets the
            // icon's transparent parts show through.
            iconParams = new WindowManagerLayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, overlayType, WindowManagerFlags.NotFocusable, Format.Translucent);
            // Only the two codes tested here change the icon. Any other integer on the channel is
            // ignored.
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "ScreenReceiver", (sender, args) =>
            {
                if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                {
                    ShowIcon(true);
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled))
                {
                    ShowIcon(false);
                }
            });
        }

        void ShowIcon(bool show)
        {
            // isIconShown mirrors whether the view is attached, so repeated messages never add it
            // twice or remove it when absent.
            if (show == isIconShown)
            {
                return;
            }
            if (show)
            {
                windowManager.AddView(floatingIcon, iconParams);
            }
            else
            {
                windowManager.RemoveView(floatingIcon);
            }
            isIconShown = show;
        }

        public override IBinder OnBind(Intent intent)
        {
            // Null means clients cannot bind. The service only runs as a started service.
            return null;
        }

        public override void OnDestroy()
        {
            // Unsubscribing first means no late message can re-add the icon after it has been
            // removed below.
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "ScreenReceiver");
            ShowIcon(false);
            base.OnDestroy();
        }
    }
}
