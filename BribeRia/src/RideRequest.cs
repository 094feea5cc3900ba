using Newtonsoft.Json;
using BribeRia.HelperClasses;
using BribeRia.PopupClasses;
using BribeRia.XamlFiles;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BribeRia
{
    /// <summary>
    /// Page to show New ride request
    /// </summary>
    public partial class RideRequest : ContentPage
    {
        /// <summary>
        /// The parameter only picks the branch. The HomePage and the message both take the err
        /// member.
        /// </summary>
        async Task ValidateNavigateNextPage(int result)
        {
            try
            {
                // IsSubmitted stays true through navigation and for another 500 ms afterwards.
                IsSubmitted = true;
                if ((result == Constants.response_success_code) || (result == Constants.response_already_processed_code) || (result == Constants.response_not_this_trip_code) || (result == Constants.response_trip_aborted_code) || (result == Constants.action_Trip_Panic_End) || (result == Constants.action_Trip_Cancel))
                {
                    await Navigation.PushAsync(new HomePage(err, null));
                }
                else
                {
                    DependencyServicesHelper.StopLocationUpdates(false, false, true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), false), false);
                    Loader.IsVisible = false;
                }
                await Task.Delay(500);
                IsSubmitted = false;   
            }
            catch(Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
            }
        }

        async Task MessageAlert()
        {
            try
            {

                // The literal text is checked first because Convert.ToInt32 throws on it. Any
                // other non-numeric err throws, is logged, and no popup is shown.
                if(err=="Almost Time to Accept or Reject this Reservation Trip")
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(err,false), true);
                else if(Convert.ToInt32(err)==Constants.response_sla_exceeded_code)
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(string.Format("You have exceeded the time limit of {0} to reject the trip.",SLAtext),false), true);
                else
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), Constants.action_Trip_Reject, "RIDEREQUEST"), false), true);
            }
            catch(Exception ex)
            {
                await Task.Run(() => helper.ExceptionLogService(ex));
            }
        }

        #region Reject and network helpers
        /// <summary>
        /// Too late to reject (the start is nearer than the reject window): the reasons overlay
        /// closes and the SLA message is shown through MessageAlert.
        /// </summary>
        async Task ExecuteRejectRideInvoke()
        {
            overlay.IsVisible = false;
            IsSubmitted = false;
            err = Convert.ToString(Constants.response_sla_exceeded_code);
            await MessageAlert();
        }

        /// <summary>
        /// No temp file (108): back to the login form, as the other 108 branches do.
        /// </summary>
        async Task ShowMultipleModesforUsers()
        {
            await Navigation.PushAsync(new HomePage(err, null));
        }

        /// <summary>
        /// Any other validation code is shown with its text.
        /// </summary>
        async Task UpdateStateDriver()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), false));
        }

        /// <summary>
        /// Stores whether the network is up, read back by Acceptyes_Clicked.
        /// </summary>
        void NetworkStatusHelper()
        {
            Application.Current.Properties["IsNetworkCheck"] = !ModelClasses.Network.Instance.IsNetworkError;
        }
        #endregion
    }
}
