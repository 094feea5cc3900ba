/*
 * Turns the system's screen-on and screen-off broadcasts into integer codes posted through
 * MessagingCenter, so shared code can react without touching Android types. The receiver itself is
 * the sender, typed as ICommonReceiver, and the Instance property always hands out the same
 * object.
 */
using System;
using Android.Content;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;

namespace BribeRia.Droid
{
    /// <summary>
    /// Screen on and off: sent on the "ScreenReceiver" channel, where the floating icon listens.
    /// </summary>
    public class AppScreenReceiver : BroadcastReceiver, ICommonReceiver
    {
        /// <summary>
        /// Created on the first read of Instance and reused from then on.
        /// </summary>
        private static AppScreenReceiver instance = null;

        public static AppScreenReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new AppScreenReceiver();
                }
                return instance;
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Actions other than these two post nothing.
            if (intent.Action == "android.intent.action.SCREEN_ON")
            {
                MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(Constants.TypeofReceiver.SCREEN_ON_BROADCAST_RECEIVER));
            }
            else if (intent.Action == "android.intent.action.SCREEN_OFF")
            {
                MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(Constants.TypeofReceiver.SCREEN_OFF_BROADCAST_RECEIVER));
            }
        }
    }
}
