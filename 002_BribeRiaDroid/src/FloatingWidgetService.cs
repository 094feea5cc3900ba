using System;
using Android.App;
using Android.Content;
using Android.OS;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;

namespace BribeRia.Droid
{
    /// <summary>
    /// The floating app icon over other apps: shown while the app is in the background
    /// ("ScreenReceiver" Is_Screen_Disabled), hidden when it comes back (Is_Screen_Enabled).
    /// </summary>
    [Service]
    public class FloatingWidgetService : Service
    {
        public static bool IsIconShown { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "ScreenReceiver", (sender, args) =>
            {
                if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                {
                    IsIconShown = true;
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled))
                {
                    IsIconShown = false;
                }
            });
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnDestroy()
        {
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "ScreenReceiver");
            IsIconShown = false;
            base.OnDestroy();
        }
    }
}
