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
        async void RejectButton_Clicked(object sender, EventArgs e)
        {
            //Cannot Reject
            if (!isButtonShow)
            {
                
                // While the buttons are hidden, the timeout message is shown and nothing is sent
                // to the server.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription((int)ResultConstants.ERR_REJECT_TIMEOUT, (int)SettingConstants.LANGUAGE, "RIDEREQUEST"),false),true);
                return;
            }
            // This reset is overwritten on every path below.
            result = 0;

            try
            {

                if (NetWork.CheckInternetAccess(App.rootpage))
                {
                    if (ObjClsDriverInfo != null && Convert.ToString(ObjClsDriverInfo.PASSWORD) != "")
                    {
                        ShowActivityInd.IsVisible = true;
                        lblActivityText.Text = "Rejecting Trip...";
                        Confirmation.IsVisible = false;
                        // Database and network calls run off the UI thread. UI controls are set
                        // only before and after this await.
                        await Task.Run(() => {

                            try
                            {

                                OTSDatabase db = new OTSDatabase();
                                List<tblUserInfo> lst_userInfo = db.GetUserDetails();
                                App.ObjClsOneSignal.TerminalPUSHID = "";
                                if (lst_userInfo.Count > 0)
                                {
                                    App.ObjClsOneSignal.TerminalPUSHID = lst_userInfo[0].PLAYERID;
                                }

                                if (App.ObjClsOneSignal.OS_USERID != null)
                                {
                                    ClsDriverLoginResult TripResult = new ClsDriverLoginResult();

                                    DataAccessManagement oDataAccessManagement = DataAccessManagement.Instance;

                                    // The first post sends reason "0", and its reply is used only
                                    // to check that this offer is still open before the rejection
                                    // goes out.
                                    TripResult = oDataAccessManagement.GetLogin_AssignmentPost(ObjClsDriverInfo.DRIVERID, ObjClsDriverInfo.PASSWORD, 1, App.CurrentLocationLatitude, App.CurrentLocationLongitude, Convert.ToInt32(this.TripNo), Convert.ToInt32(this.ReservationId), Convert.ToInt32(this.DispatchSMSId), "0");

                                    // The rejection is sent only for a reply with code 100 whose
                                    // trip has this offer's DISPATCHSMSID and a status other than
                                    // CANCELSERVICE. Any other reply ends as -2. A reply with a
                                    // null INFO throws and ends as -1.
                                    if (TripResult != null && TripResult.INFO.RSPCODE == 100 && TripResult.TRIP != null)
                                    {

                                        if (Convert.ToInt32(TripResult.TRIP.DISPATCHSMSID) == this.DispatchSMSId)
                                        {
                                            if (TripResult.TRIP.STATUSID != (int)MobileConstants.DRIVERSTATUS.CANCELSERVICE)
                                                result = 2;
                                            else
                                                result = -2;
                                        }
                                        else
                                            result = -2;
                                    }
                                    else
                                        result = -2;
                                }
                                else
                                    result = -2;

                                // The value 2 only marks "still open" and is replaced by the
                                // server's code for the rejection post.
                                if (result == 2)
                                {
                                    ClsDriverLoginResult ObjClsDriverLoginResult = DataAccessManagement.Instance.GetLogin_AssignmentPost(ObjClsDriverInfo.DRIVERID, ObjClsDriverInfo.PASSWORD, MobileConstants.TRUE, App.CurrentLocationLatitude, App.CurrentLocationLongitude, Convert.ToInt32(this.TripNo), Convert.ToInt32(this.ReservationId), Convert.ToInt32(this.DispatchSMSId), MobileConstants.StatusReason.REJECT_TRIP.ToString());
                                    // A null reply throws here, and the catch below turns it into
                                    // -1.
                                    result = ObjClsDriverLoginResult.INFO.RSPCODE;
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any failure in the background work, including a null reply, ends
                                // as -1.
                                result = -1;
                            }

                        });
                        
                        ShowActivityInd.IsVisible = false;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else
                {
                    // Code 10 is shown through the result description like any server code.
                    result = 10;
                }

                // Zero is read as a successful rejection. The server's code is the only source of
                // 0, because every path above overwrites the initial value.
                if (result == 0)
                {
                    DependencyServicesHelper.ShowMessage(string.Format("Trip No: {0} has been rejected successfully", TripNo));
                    await Navigation.PopToRootAsync();
                }
                else if (result == 101)
                {
                    // Code 101 replaces the whole main page, which drops the navigation stack.
                    Application.Current.MainPage = new MasterDriver("101", true, null);
                }
                else
                {
                    // Every other code stops location updates and shows the looked-up description
                    // in language 1.
                    DependencyServicesHelper.StopLocationUpdates(false, false, true);
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(result, 1, "RIDEREQUEST"), false), true);
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged with a UTC timestamp and shown as a generic error.
                Logger.Instance.InsertLogMessage(DateTime.UtcNow.ToString("dd/MM/yyyy hh:mm:ss tt") + " - " + "RejectButton_Clicked - " + ex.Message + " - " + ex.StackTrace);
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription((int)ResultConstants.ERR, (int)SettingConstants.LANGUAGE, "RIDEREQUEST"), false), true);
                Loader.IsVisible = false;
                
            }
        }

        async void AcceptButton_Clicked(object sender, EventArgs e)
        {
            int Status = 0;
            if (!isButtonShow)
            {
                // Accept shows the same reject-timeout message while the buttons are hidden.
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription((int)ResultConstants.ERR_REJECT_TIMEOUT, (int)SettingConstants.LANGUAGE, "RIDEREQUEST"),false),true);
                return;
            }

            try
            {
                if (NetWork.CheckInternetAccess(App.rootpage))
                {
                    if (ObjClsDriverInfo != null && Convert.ToString(ObjClsDriverInfo.PASSWORD) != "")
                    {
                        ShowActivityInd.IsVisible = true;
                        lblActivityText.Text = "Accepting Trip...";
                        Confirmation.IsVisible = false;
                        await Task.Run(() => {

                            try
                            {
                                // Within this method, the music is stopped only after the accept
                                // post is sent.
                                DependencyServicesHelper.PlayMusic();

                                OTSDatabase db = new OTSDatabase();
                                List<tblUserInfo> lst_userInfo = db.GetUserDetails();
                                App.ObjClsOneSignal.TerminalPUSHID = "";
                                if (lst_userInfo.Count > 0)
                                {
                                    App.ObjClsOneSignal.TerminalPUSHID = lst_userInfo[0].PLAYERID;
                                }
                                if (App.ObjClsOneSignal.OS_USERID != null)
                                {
                                    // Accepting takes the driver credentials and trip ids from the
                                    // stored dispatch row, not from ObjClsDriverInfo. A missing
                                    // row ends as -1.
                                    tblDispatchSMSInfo tblDispatch = db.GetDispatchSMSById(DispatchSMSId);
                                    if (tblDispatch == null)
                                        Status = -1;
                                    else
                                    {
                                        ClsDriverLoginResult ObjClsResult = new ClsDriverLoginResult();
                                        DataAccessManagement oDataAccessManagement = DataAccessManagement.Instance;

                                        ObjClsResult = oDataAccessManagement.GetLogin_AssignmentPost(Convert.ToInt32(tblDispatch.DRIVERID), tblDispatch.PASSWORD, MobileConstants.TRUE, App.CurrentLocationLatitude, App.CurrentLocationLongitude, Convert.ToInt32(tblDispatch.TRIPNO), Convert.ToInt32(tblDispatch.RESERVATIONID), Convert.ToInt32(tblDispatch.DISPATCHSMSID), "0");

                                        if (ObjClsResult != null && ObjClsResult.INFO.RSPCODE == 100 && ObjClsResult.TRIP != null)
                                        {
                                            // The trip details are saved before the offer check
                                            // below, so they are stored even when the reply turns
                                            // out to be for another or a cancelled trip.
                                            string TripDetails = JsonConvert.SerializeObject(ObjClsResult);
                                            Application.Current.Properties["tripdetails"] = TripDetails;
                                            Application.Current.SavePropertiesAsync();

                                            int drivercounselling = 0;
                                            // DriverCounselling stays 0 when it does not parse as
                                            // a number.
                                            bool flag = Int32.TryParse(Convert.ToString(ObjClsResult.TRIP.DriverCounselling), out drivercounselling);
                                            // Properties.Add throws if a key already exists, so
                                            // leftover keys make the whole accept end as -1
                                            // through the catch.
                                            Application.Current.Properties.Add("TripStatusID", Convert.ToString(ObjClsResult.TRIP.STATUSID));
                                            Application.Current.Properties.Add("DispatchSMSID", Convert.ToString(ObjClsResult.TRIP.DISPATCHSMSID));
                                            Application.Current.Properties.Add("drivercounselling", drivercounselling);
                                            Application.Current.SavePropertiesAsync();

                                            if (Convert.ToInt32(ObjClsResult.TRIP.DISPATCHSMSID) == this.DispatchSMSId)
                                            {
                                                if (ObjClsResult.TRIP.STATUSID != (int)MobileConstants.DRIVERSTATUS.CANCELSERVICE)
                                                    Status = 2;
                                                else
                                                    Status = -2;
                                            }
                                            else
                                                Status = -2;
                                        }
                                        else
                                            Status = -2;

                                        // The value 2 only marks "still open" and is replaced by
                                        // the server's code for the accept post.
                                        if (Status == 2)
                                        {
                                            ClsDriverLoginResult ResultObj = oDataAccessManagement.GetLogin_AssignmentPost(Convert.ToInt32(tblDispatch.DRIVERID), tblDispatch.PASSWORD, MobileConstants.TRUE, App.CurrentLocationLatitude, App.CurrentLocationLongitude, Convert.ToInt32(tblDispatch.TRIPNO), Convert.ToInt32(tblDispatch.RESERVATIONID), Convert.ToInt32(tblDispatch.DISPATCHSMSID), MobileConstants.StatusReason.ACCEPT_TRIP.ToString());
                                            Status = ResultObj.INFO.RSPCODE;
                                            DependencyServicesHelper.StopMusic();
                                        }
                                    }
                                }
                                else
                                    Status = -1;
                            }
                            catch (Exception ex)
                            {
                                Status = -1;
                            }

                        });                        

                        ShowActivityInd.IsVisible = false;
                    }
                    else
                    {
                        Status = -1;
                    }
                }
                else
                {
                    // No connection becomes a result code so that it reaches the same message
                    // lookup.
                    Status = (int)MobileConstants.ResultStatus.NO_CONNECTION;                    
                }

                string err = Convert.ToString(Status);
                // These codes return to the root page. Any other code opens HomePage with the code
                // and shows its description in language 0.
                if (Status == 0 || Status == 3 || Status == 4 || Status == 9 || Status == 11 || Status == 12)
                {
                    await Navigation.PopToRootAsync();
                }
                else
                {
                    await Navigation.PushAsync(new HomePage(err, null));
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "RIDEREQUEST"), false), true);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.InsertLogMessage(DateTime.UtcNow.ToString("dd/MM/yyyy hh:mm:ss tt") + " - " + "AcceptButton_Clicked - " + ex.Message + " - " + ex.StackTrace);
                await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription((int)ResultConstants.ERR, (int)SettingConstants.LANGUAGE, "RIDEREQUEST"), false), true);
                Loader.IsVisible = false;
                
            }
        }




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
                if ((result == (int)ResultConstants.SUCCESS) || (result == (int)ResultConstants.ERR_TRIP_UPDATED) || (result == (int)ResultConstants.ERR_INVALID_STATUS) || (result == (int)ResultConstants.ERR_RESERVATION_CANCELLED) || (result == (int)MobileConstants.StatusReason.OPS_CANCEL) || (result == (int)MobileConstants.StatusReason.CCR_CANCEL))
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
                Logger.Instance.InsertLogMessage(DateTime.UtcNow.ToString("dd/MM/yyyy hh:mm:ss tt") + " - " + "ValidateNavigateNextPage-" + ex.Message + " - " + ex.StackTrace);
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
                else if(Convert.ToInt32(err)==(int)ResultConstants.ERR_REJECT_TIMEOUT)
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(string.Format("You have exceeded the time limit of {0} to reject the trip.",SLAtext),false), true);
                else
                    await Rg.Plugins.Popup.Services.PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), (int)SettingConstants.LANGUAGE, "RIDEREQUEST"), false), true);
            }
            catch(Exception ex)
            {
                Logger.Instance.InsertLogMessage(DateTime.UtcNow.ToString("dd/MM/yyyy hh:mm:ss tt") + " - " + "MessageAlert-" + ex.Message + " - " + ex.StackTrace);
            }
        }
    }
}
