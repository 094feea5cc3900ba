/*
 * Sets up the application root. It stops Android from sending page appearing and disappearing
 * events on pause and resume, then shows a MasterDriver page for the given trip number. It also
 * holds static values other code can read or set, and a shared SqlHelper that is created on first
 * use. On sleep and resume it broadcasts an enabled or disabled flag through MessagingCenter.
 */
using System;
using BribeRia.Interfaces;
using BribeRia.XamlFiles;
using Xamarin.Forms;
using BribeRia.HelperClasses;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific.AppCompat;
using static BribeRia.HelperClasses.Constants;

namespace BribeRia
{
    public class App : Xamarin.Forms.Application, ICommonReceiver
    {
        public static Size ScreenSize;
        /// <summary>
        /// Height the pages can use; the screen height.
        /// </summary>
        public static double AppWorkingHeight => ScreenSize.Height;
        private static SqlHelper database;
        public static string AppVersionCode = string.Empty;
        private string mobNo = string.Empty;
        string _tripNumber = string.Empty;
        public App(string tripNumber = null, string vehiclenumber = null)
        {
            // With these settings, page OnAppearing and OnDisappearing logic does not run again
            // when the app goes to the background and returns, and the on-screen keyboard stays
            // open across a resume.
            Xamarin.Forms.Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>()
                .SendDisappearingEventOnPause(false)
                .SendAppearingEventOnResume(false)
                .ShouldPreserveKeyboardOnResume(true);
            _tripNumber = tripNumber;
            // mobNo is still empty at this point because nothing assigns it earlier.
            MainPage = new MasterDriver(mobNo, true, tripNumber);
        }

        public static INavigation Navigation { get; set; }

        public static SqlHelper Database
        {
            get
            {
                // The first access creates the helper, and every later access returns that same
                // instance.
                if (database == null)
                {
                    database = new SqlHelper();
                }

                return database;
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            EnableDisableScreenFloatingIcon(false);
        }

        protected override void OnResume()
        {
            EnableDisableScreenFloatingIcon(true);
        }

        void EnableDisableScreenFloatingIcon(bool value)
        {
            // Any exception from sending, including one thrown by a subscriber, is swallowed so
            // that OnSleep and OnResume never fail because of it.
            try
            {
                if (value)
                {
                    // The enum is converted to int because the message payload is typed int.
                    // Subscribers only receive it if they register with the same ICommonReceiver
                    // and int types and the "ScreenReceiver" name.
                    MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(TypeofReceiver.Is_Screen_Enabled));
                }
                else
                {
                    MessagingCenter.Send<ICommonReceiver, int>(this, "ScreenReceiver", Convert.ToInt32(TypeofReceiver.Is_Screen_Disabled));
                }
            }
            catch
            { }
        }
    }
}
