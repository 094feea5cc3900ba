/*
 * Shows a one-row list of device details (driver mobile number, Android version, connected
 * network, background setting, app version) and returns to MasterDriver when the user goes back.
 * The constructor fills a single SpecificsModel and binds it, wrapped in a collection, to
 * lstSpecifics. Both back paths rebuild the master page from the mobile number stored in that
 * model. On appearing, the page warns about low battery, and the reset button asks before clearing
 * A-GPS data.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static BribeRia.HelperClasses.GetMobileDetails;

namespace BribeRia.XamlFiles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Specifics : ContentPage
    {
        public Specifics(string mobilenumber)
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);
            specificsModel.DriverMobNo = mobilenumber;
            specificsModel.AndroidVersion = BribeRia.HelperClasses.GetMobileDetails.GetAndroidVersionSpecifications();
            specificsModel.NetWorkName = BribeRia.HelperClasses.GetMobileDetails.GetConnectedNetwork();
            specificsModel.IsBackgroundEnabled = BribeRia.HelperClasses.GetMobileDetails.IsBackGroundEnabled();
            specificsModel.AppVersion = HelperClasses.Constants.Curr_Version;
            objlist.Add(specificsModel);
            lstSpecifics.ItemsSource = objlist;
            // Sizes the list to 85% of the screen height, rounded to the nearest integer; for
            // example, a height of 800 gives 680.
            lstSpecifics.HeightRequest = Convert.ToInt32(App.ScreenSize.Height * 0.85);
            // Clearing the selection stops rows staying highlighted. The second ItemSelected event
            // this raises only sets null again.
            lstSpecifics.ItemSelected += (sender, e) => { ((ListView)sender).SelectedItem = null; };
            this.BindingContext = this;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The alert appears only when both conditions hold: the battery level is below
            // LowBatterySLA and the phone is not charging.
            if (Convert.ToInt32(GetBatteryStatus()) < ConfigurationClass.ConfigurationHelper.LowBatterySLA && Xamarin.Forms.DependencyService.Get<Interfaces.IBattery>().Status !=Interfaces.BatteryStatus.Charging)
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Low on Battery !", string.Format("Your phone is low on battery with {0}% . kindly connect with the charger.", GetBatteryStatus()), "Ok");
                });
        }

        void BackPressed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new MasterDriver(specificsModel.DriverMobNo, isHome: false);
            });

        }

        /// <summary>
        /// Field initializers run before the constructor body, so this model already exists when
        /// the constructor fills it.
        /// </summary>
        ModelClasses.SpecificsModel specificsModel = new BribeRia.ModelClasses.SpecificsModel();
        Collection<BribeRia.ModelClasses.SpecificsModel> objlist = new Collection<BribeRia.ModelClasses.SpecificsModel>();

        async void btnReset(object sender, EventArgs e)
        {

            try
            {
                if (await DisplayAlert("Reset A-GPS Data", "Are you sure to reset A-GPS data ?", "Ok", "Cancel"))
                {
                    // ResetAGPS returns false when the data was not cleared. Any exception in this
                    // handler, including from the dialog, is shown as a message.
                    if (DependencyServicesHelper.ResetAGPS())
                        DependencyServicesHelper.ShowMessage("Reset done successfully");
                    else
                        DependencyServicesHelper.ShowMessage("A-GPS Data not cleared");

                }
            }
            catch (Exception ex)
            {
                DependencyServicesHelper.ShowMessage(ex.Message);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();

            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage = new MasterDriver(specificsModel.DriverMobNo, isHome: false);              
            });


            // Returning true consumes the hardware back press, so the default navigation pop does
            // not happen. The main page is replaced instead.
            return true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
