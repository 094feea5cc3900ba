/*
 * Builds the driver's side-drawer shell. The constructor fills a four-entry menu, shows the
 * driver's name, mobile number, toll-free number and app version, and picks the first detail page:
 * either HomePage or RideSchedule. Tapping a menu entry replaces Detail with a new NavigationPage,
 * built by reflection from that entry's TargetType and given the mobile number stored at
 * construction. Sign Out is the exception: it asks for confirmation, calls LogOut and returns to
 * HomePage. A call button dials the IVR number and ignores repeated taps for a short time.
 */
using Newtonsoft.Json;
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.ModelClasses;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia.XamlFiles
{
    public partial class MasterDriver : MasterDetailPage
	{
        public List<MasterPageItem> menuList { get; set; }

        /// <summary>
        /// Kept so that each page opened from the menu receives the same mobile number the
        /// constructor was given.
        /// </summary>
        private string givenMobileNo = string.Empty;
        private string errCheck = string.Empty;
        public string DriverFirstName = string.Empty;
        public MasterDriver (string mobilenumber, bool isHome = false, string NotifierTripNo = null)
		{
			InitializeComponent ();
            lblVersion.Text =string.Format("App Version -  {0}"  ,App.AppVersionCode);
            givenMobileNo = mobilenumber;
            // Holds the mobile number only when it equals the session-expired code, and is empty
            // otherwise; it reaches HomePage only through the isHome branch.
            errCheck = mobilenumber == Constants.server_sessionExpiredCode ? mobilenumber : string.Empty;
            DriverFullName.Text = ConfigurationHelper.driverName;
            MobNo.Text = mobilenumber;
            lbltollfree.Text = ConfigurationHelper.IVR_Num;
            menuList = new List<MasterPageItem>();
            var navigationDrawerItem1 = new MasterPageItem()
            {
                Title = "Ride Schedule",
                Icon = "scheduled.png",
                TargetType = typeof(RideSchedule)
            };
            var navigationDrawerItem2 = new MasterPageItem()
            {
                Title = "Profile",
                Icon = "profile.png",
                TargetType = typeof(Profile)
            };
            var navigationDrawerItem3 = new MasterPageItem()
            {
                Title = "Specifications",
                Icon = "specifics.png",
                TargetType = typeof(Specifics)
            };
            // Label is never instantiated, because OnMenuItemSelected handles Sign Out by its
            // title before any reflection call.
            var navigationDrawerItem4 = new MasterPageItem()
            {
                Title = "Sign Out",
                Icon = "SignOut.png",
                TargetType = typeof(Label)
            };
            menuList.Add(navigationDrawerItem1);
            menuList.Add(navigationDrawerItem2);
            menuList.Add(navigationDrawerItem3);
            menuList.Add(navigationDrawerItem4);
     
            navigationDrawerList.ItemsSource = menuList;

            // With isHome the drawer swipe is disabled over HomePage; otherwise the swipe stays on
            // and RideSchedule opens with the mobile number, false and the trip number.
            if (isHome)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                Detail = new NavigationPage(new HomePage(errCheck, NotifierTripNo));
                IsGestureEnabled = false;
            }
            else
            {
                IsGestureEnabled = true;
                // Activator.CreateInstance needs a public RideSchedule constructor taking these
                // three arguments in this order; if none matches, it throws at runtime.
                Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(RideSchedule), new object[] { givenMobileNo, false, NotifierTripNo }));
            }
            BindingContext = this;
        }

        async void OnMenuItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = (MasterPageItem)e.SelectedItem;
            if (item != null)
            {
                var title = item.Title;
                var targetType = item.TargetType;
                // Branches are chosen by the displayed Title string, so renaming a title in the
                // constructor changes which branch runs.
                if (title == "Sign Out")
                {
                    var signOut = await DisplayAlert("Log Out !", "Are you sure you want to log out ?", "Yes", "Cancel");
                    if (signOut)
                    {
                        bool loggedOut = GetMobileDetails.LogOut();
                        if (loggedOut)
                        {
                            // Logging out clears the stored current datetime and keeps the drawer
                            // swipe off while HomePage shows the logout message.
                            ConfigurationHelper.Sql_Curr_Datetime = string.Empty;
                            IsGestureEnabled = false;                            
                            Detail = new NavigationPage(new HomePage(Constants.Success_Logout));
                            IsGestureEnabled = false;
                        }
                        else
                            DependencyServicesHelper.ShowMessage("Log out failed !");
                    }
                }
                else
                {
                    // Profile and Specifications are built with the mobile number alone; any other
                    // entry, here only Ride Schedule, gets the three-argument form with a null
                    // trip number.
                    if (title == "Profile")
                        Detail = new NavigationPage((Page)Activator.CreateInstance(targetType, new object[] { givenMobileNo }));
                    else if (title == "Specifications")
                        Detail = new NavigationPage((Page)Activator.CreateInstance(targetType, new object[] { givenMobileNo }));
                    else
                        Detail = new NavigationPage((Page)Activator.CreateInstance(targetType, new object[] { givenMobileNo, false, null }));
                }
                // Closes the drawer. Resetting SelectedItem afterwards lets the same entry fire
                // the handler again when tapped twice in a row.
                IsPresented = false;
                BindingContext = this;
                ((ListView)sender).SelectedItem = null;
            }
        }

        /// <summary>
        /// Debounce flag read and written only by OnCallClicked.
        /// </summary>
        private bool clicked = false;
        private void OnCallClicked(object sender, EventArgs e)
        {
            // Each tap schedules a reset 500 ms later, while the check below runs at once. For
            // example, a tap at 0 ms dials, a tap at 300 ms is ignored, and a tap at 600 ms dials
            // again because the first reset ran at 500 ms.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(500);
                clicked = false;
            });
            if (!clicked)
            {
                clicked = true;
                DependencyServicesHelper.ShowMessage("Calling to IVR...");
                DependencyServicesHelper.DialNumber(ConfigurationHelper.IVR_Num);
            }
        }
    }
}
