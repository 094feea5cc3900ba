/*
 * Handles the taps for rescinding trip actions on the trip details page. Most handlers wait half a
 * second and then clear the shared IsClicked flag. The start handler instead checks tempent's
 * text, and when it reads "0" it stops ReadyTrip and shows a popup alert.
 */
using System;
using System.Threading.Tasks;
using BribeRia.PopupClasses;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia
{
	public partial class TripDetails : ContentPage
    {
        async void RescindDeclineTrip_Tapped(object sender, EventArgs e)
        {
            // IsClicked is cleared only after the 500 ms pause ends.
            await Task.Delay(500);
            IsClicked = false;
        }

        async void RescindMarkAbsent_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(500);
            IsClicked = false;
        }

        async void RescindMarkClear_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(500);
            IsClicked = false;
        }

        async void RescindMarkNoShow_Tapped(object sender, EventArgs e)
        {
            await Task.Delay(500);
            IsClicked = false;
        }

        async void RescindStart_Tapped(object sender, EventArgs e)
        {
            // A value of "0" means the start time limit has passed.
            if(tempent.Text=="0")
            {
                if(ReadyTrip!=null)
                    await ReadyTrip.StopAsync();
                // ShiftTime is formatted as 12-hour time, for example "02:30 PM". This needs at
                // least one associate.
                await PopupNavigation.PushAsync(new NormalOkAlert(string.Format("You have exceeded the time limit of {0} to start the trip. Your Trip Time was {1}.", StartSLAtext, Convert.ToDateTime(PageData.Associates[0].ShiftTime).ToString("hh:mm tt")), false), true);
            }
            else if (ReadyTrip != null)
            {
                // Unlike the other handlers, this one sets IsClicked before the pause and clears
                // it afterwards.
                IsClicked = true;
                await Task.Delay(500);
                IsClicked = false;

            }
        }

        async void ReleaseClick(object sender, EventArgs e)
        {
            await Task.Delay(500);
            IsClicked = false;
        }
    }
}
