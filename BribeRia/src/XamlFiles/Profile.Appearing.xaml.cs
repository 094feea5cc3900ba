/*
 * Loads profile details in the background, both when the page appears and when the list is pulled
 * to refresh, and also warns about low battery when the page appears. Both paths run
 * BindDetailsToPageOnAppearing through Task.Run and show a busy indicator while it runs.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using BribeRia.ConfigurationClass;
using BribeRia.Interfaces;
using BribeRia.HelperClasses;

namespace BribeRia.XamlFiles
{
    public partial class Profile : ContentPage
    {
        

        private async Task OnRefresh(object sender, EventArgs e)
        {
            this.lstProfile.IsRefreshing = true;
            await Task.Run(() => BindDetailsToPageOnAppearing());

            this.lstProfile.IsRefreshing = false;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            lblActivityText.Text = "Fetching Profile...";
            ShowActivityInd.IsVisible = true;
            await Task.Run(() =>
            {
                BindDetailsToPageOnAppearing();
            });
            // The alert needs both conditions: a battery level below LowBatterySLA and no
            // charging. For example, a level of 15 with an SLA of 20 alerts unless the phone is
            // charging.
            if (Convert.ToInt32(GetMobileDetails.GetBatteryStatus())
                < ConfigurationHelper.LowBatterySLA
                &&
                DependencyService.Get<IBattery>().Status != BatteryStatus.Charging)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    DisplayAlert("Low on Battery !", "Your phone is low on battery with " +
                        GetMobileDetails.GetBatteryStatus() + "% . kindly connect with the charger.", "Ok");
                });
            }
            // The alert is queued and not awaited, so the indicator hides without waiting for the
            // user to close it.
            ShowActivityInd.IsVisible = false;


        }
    }
}
