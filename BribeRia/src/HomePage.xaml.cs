/*
 * Runs the start-up and login screen. On appearing, it either re-authenticates the stored device
 * with the server and opens the driver page, or shows the mobile-number entry form. Submitting a
 * number validates it locally and with the server, asks the server to create an OTP, and starts a
 * minute-by-minute countdown while the SMS retriever listens. The retrieved text comes back
 * through MessagingCenter and is compared with the stored pin; a match is confirmed with the
 * server before location updates start and the driver page is pushed. The runtimer flag is shared
 * by the countdown, the SMS handler and the regenerate path, and clearing it stops the countdown
 * and makes the handler ignore further messages.
 */
using Newtonsoft.Json;
using BribeRia.ConfigurationClass;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using BribeRia.PopupClasses;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BribeRia
{
    public partial class HomePage : ContentPage
    {
        #region Declarations
        /// <summary>
        /// Shared static request object. ReadMobiledetails replaces it, and each step overwrites
        /// ValidateFlag and OTP before its service call. The flag left by the last step is what the
        /// finally block in AuthenticateDetails checks.
        /// </summary>
        static PhoneDetails details = new PhoneDetails();
        static string givenMobileNo = string.Empty;
        /// <summary>
        /// Holds the OTP the server returned in CreateOTP_SendSMS. AuthenticateDetails compares the
        /// retrieved SMS text with it by exact string equality.
        /// </summary>
        static string pin = string.Empty;
        /// <summary>
        /// Error code handed to the constructor. When it is empty, OnAppearing tries automatic
        /// authentication; otherwise it shows the number entry form. A non-empty value must convert
        /// to an int unless it equals No_Temp_errorCode.
        /// </summary>
        string loaderror = string.Empty;
        /// <summary>
        /// Filled only when the server reports IsUpdateRequired. IsVersionChanged runs only when
        /// both this and MinimumVersion are non-empty, because each string is parsed with
        /// System.Version.
        /// </summary>
        string DBAppVersion = string.Empty;
        string MinimumVersion = string.Empty;
        bool IsUpdateRequired = false;
        /// <summary>
        /// Set when the date prompt is shown, so the Update button opens the date settings instead
        /// of the store page.
        /// </summary>
        bool IsSystemDateInCorrect = false;
        string Mobile_OS_version = string.Empty;
        string mobNo = string.Empty;
        /// <summary>
        /// Trip number passed to the constructor, or empty. It is forwarded to MasterDriver after
        /// automatic authentication.
        /// </summary>
        string TripNoToNotify = string.Empty;
        /// <summary>
        /// Debounce flag for the IVR call button; OnCallClicked clears it 500 ms after each tap.
        /// </summary>
        bool clicked = false;
        /// <summary>
        /// Configuration versions sent to validateAndDownloadConfigurations. They stay 0 unless a
        /// server reply set IsUpdateRequired.
        /// </summary>
        double DBGeoZoneVersion = 0;
        double DBSpeedVersion = 0;
        double DBPortVersion = 0;
        double DBStartEndRangeVersion = 0;
        double DBDeviationRadiusVersion = 0;
        double DBGPSFacilitiesVersion = 0;
        static HttpHelper helper = new HttpHelper();
        /// <summary>
        /// True only while an OTP countdown runs. Start_Counter sets it, and the SMS handler
        /// accepts a message only while it is true.
        /// </summary>
        bool runtimer = false;
        #endregion
        /// <summary>
        /// Set by the unsupported-OS prompt, so the Update button then only closes the app.
        /// </summary>
        bool IsOSupdateRequired = false;
        /// <summary>
        /// A null NotifierTripNo is stored as an empty string. The subscriptions registered here
        /// are removed again in OnDisappearing.
        /// </summary>
        public HomePage(string err, string NotifierTripNo = null)
        {
            InitializeComponent();
            lblVersionCode.Text = $"App Version -  {App.AppVersionCode}";
            lbltollfree.Text = ConfigurationHelper.IVR_Num;
            TripNoToNotify = string.IsNullOrEmpty(NotifierTripNo) ? string.Empty : NotifierTripNo;
            NavigationPage.SetHasNavigationBar(this, false);
            loaderror = err;

            // The string argument is either the retrieved SMS text or the marker INVALID_SIM, and
            // ExecuteOTP handles both.
            MessagingCenter.Subscribe<IReadSMS, string>(this, "SmsOtpReader", async (s, args) =>
            {
                if (runtimer)
                {
                    // The retrieved SMS can arrive once per registered receiver: only the first is checked.
                    runtimer = false;
                    // Two labels are set: the OTP status line and the text of the activity
                    // overlay.
                    lblOTP.Text = "Authenticating OTP.....";
                    ShowActivityInd.IsVisible = true;
                    lblActivityText.Text = "Authenticating OTP...";
                    // The indicator stays until the authentication ends.
                    await Task.Run(async () =>
                    {
                        // ExecuteOTP runs on a worker thread, so every UI change it makes goes
                        // through BeginInvokeOnMainThread.
                        await ExecuteOTP(args);

                    });
                    ShowActivityInd.IsVisible = false;
                }
            });
            // The int argument is one of the Constants.TypeofReceiver codes, converted with
            // Convert.ToInt32 for comparison.
            MessagingCenter.Subscribe<ICommonReceiver, int>(this, "CommonReceiver", (s, args) =>
            {

                if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Network_Disabled))
                {
                    slNetworkerror.IsVisible = true;
                    lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";

                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_NetWork_Enabled))
                {

                    // Recovery runs only when the banner was showing and the entry form is hidden.
                    // If neither the buttons nor a countdown are active, the start-up flow is
                    // rerun through OnAppearing; otherwise only the GPS prompt is raised when GPS
                    // is off.
                    if (slNetworkerror.IsVisible && !slMobNo.IsVisible)
                    {
                        if (!slButtons.IsVisible && !runtimer)
                        {
                            this.OnAppearing();
                        }
                        else if (!GetMobileDetails.CheckGPSStatus())
                        {
                            DependencyServicesHelper.CallGetIsGPSEnabled();
                        }
                    }
                    slNetworkerror.IsVisible = false;
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Fused_Disabled))
                {
                    slNetworkerror.IsVisible = true;
                    lblNetworkmsg.Text = "Location Services is turned off. Please turn on";
                }
                else if (args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Enabled) || args == Convert.ToInt32(Constants.TypeofReceiver.Is_Screen_Disabled))
                {
                    // Screen on and off events only hide the banner; they trigger no recheck.
                    slNetworkerror.IsVisible = false;

                }
            });
            // Any earlier validation message is cleared when the number entry gains focus.
            txtMobNo.Focused += (s, e) =>
            {
                lbError.Text = string.Empty;
            };
            // The initial banner state comes from Network.Instance.IsNetworkError. The text is set
            // regardless, so the banner reads correctly if a later event shows it.
            slNetworkerror.IsVisible = Network.Instance.IsNetworkError;
            lblNetworkmsg.Text = " Internet is slow or disconnected. Try connecting again ";
            BindingContext = this;
        }

        /// <summary>
        /// INVALID_SIM sends the user back to the entry form with an insert-SIM alert; any other
        /// text goes to AuthenticateDetails. Exceptions are logged, and the retriever is
        /// unregistered afterwards on every path.
        /// </summary>
        async Task ExecuteOTP(string args)
        {


            try
            {
                if (args == "INVALID_SIM")
                {
                    runtimer = false;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        slGrids.IsVisible = false;
                        slMobNo.IsVisible = true;
                        PopupNavigation.PushAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_insertSIM_errorCode, 0, "HOMEPAGE"), false));
                    });
                }
                else AuthenticateDetails(args);



            }

            catch (Exception ex)

            {
                await Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });

            }
            // Unregistering is queued to the main thread, and any failure is swallowed so the OTP
            // result is not affected.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                  
                    //Making the reciever unregistered
                    GetMobileDetails.RegisterRetrieverSMS(false);
                }
                catch
                {
                }
            });

                


        }
        /// <summary>
        /// Runs in one of two modes chosen by loaderror: automatic re-authentication on a worker
        /// thread, or the manual entry form with the SMS retriever started.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The entry form is hidden first, so only the chosen path makes it visible again.
            slMobNo.IsVisible = false;

            if (string.IsNullOrEmpty(loaderror))
            {
                // Asks for GPS before authentication, because a successful login starts location
                // updates.
                if (!GetMobileDetails.CheckGPSStatus())
                {
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                ShowActivityInd.IsVisible = true;
                lblActivityText.Text = "Initializing App...";
                // ConfigureAwait(true) resumes on the UI context, so hiding the indicator
                // afterwards runs on the main thread.
                await Task.Run(() => ValidateUser(TripNoToNotify)).ConfigureAwait(true);
                ShowActivityInd.IsVisible = false;
            }
            else
            {
                txtMobNo.Text = string.Empty;
                slMobNo.IsVisible = true;
                // No_Temp_errorCode means no stored number exists, so the form is shown without an
                // alert. Other codes are turned into a message through GetResultdescription.
                if (loaderror != Constants.No_Temp_errorCode)
                {
                    await Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(loaderror), 0, "HOMEPAGE"), false));
                }
                //Making the reciever registered
                try
                {
                   
                    //Starting SMS Retriever API
                    GetMobileDetails.RegisterRetrieverSMS(true);
                    // The retriever is registered and started as soon as the form shows. Failures
                    // are ignored, and the form still works.
                    GetMobileDetails.InitiateSMSRetrieverAPI();
                }
                catch
                {
                    //added empty catch as nothing is needed to be done
                }
            }
            // BindingContext is set again on each appearance, so bindings point at this page after
            // navigating back.
            BindingContext = this;
        }
        /// <summary>
        /// Checks the stored state, then authenticates with the server. Depending on the reply, it
        /// starts location updates and shows an update, date or OS prompt, or opens MasterDriver.
        /// All UI changes are queued to the main thread because this runs from Task.Run.
        /// </summary>
        private async Task ValidateUser(string tripNo)
        {
            string err = GetMobileDetails.BasicValidations("HOMEPAGE", GetMobileDetails.GetMobileNumberFromTempFile(), false);
            if (string.IsNullOrEmpty(err))
            {
                mobNo = string.Empty;
                string error = string.Empty;
                string PendingTrip = string.Empty;
                string AcceptedTrip = string.Empty;
                // mobNo was just emptied, so the request carries an empty MobileNumber plus the
                // stored phone details. mobNo comes back filled only for an active driver.
                if (Authenticate(ref mobNo, ref PendingTrip, ref AcceptedTrip, ref error))
                {
                    // A successful call with an empty mobNo means the driver is not active, and
                    // the entry form is shown.
                    if (!string.IsNullOrEmpty(mobNo))
                    {
                        // AcceptedTrip counts as accepted when it converts to a number above 0.
                        // For example, "2" gives isAcceptedTrip true. An empty pending trip with
                        // AcceptedTrip "0" selects normal driver mode.
                        if (!string.IsNullOrEmpty(PendingTrip) || Convert.ToInt32(AcceptedTrip) > 0)
                        {
                            bool isAcceptedTrip = Convert.ToInt32(AcceptedTrip) > 0 ? true : false;
                           
                                //[Deviation] PendingTrip and isAccepted will be used for calculating routes.
                                DependencyServicesHelper.StartLocationUpdates(mobNo, PendingTrip, isAcceptedTrip, false);
                            
                        }
                        else
                        {
                            //Normal Driver mode
                            //isLogout will be false
                            DependencyServicesHelper.StartLocationUpdates(mobNo, string.Empty, false, true);
                        }

                        // The second check uses the number the server returned, where the first
                        // one used the number from the temp file.
                        string errCheck = GetMobileDetails.BasicValidations("HOMEPAGE", mobNo, false);
                        if (string.IsNullOrEmpty(errCheck))
                        {
                            GetMobileDetails.RefreshStaticTempObject();
                            // A non-empty result means the OS version is below the supported
                            // minimum; the value is shown in the prompt.
                            Mobile_OS_version = GetMobileDetails.IsOSUpdateRequired();
                            bool Is_CurrVer_DBVer_Equal = true;
                            int Is_App_Update_Mandatory = 0;
                            if (!string.IsNullOrEmpty(DBAppVersion) && !string.IsNullOrEmpty(MinimumVersion))
                            {
                                IsVersionChanged(ref Is_CurrVer_DBVer_Equal, ref Is_App_Update_Mandatory);
                            }
                            // Prompts are chosen in priority order. A version mismatch or clock
                            // drift comes first, then an unsupported OS; only when neither applies
                            // does navigation continue.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Substring(0, 16) keeps the length of the yyyy-MM-dd HH:mm
                                // pattern, so the device time and the server time compare at
                                // minute precision.
                                if (!Is_CurrVer_DBVer_Equal || CommonUtility.isDatetimeChanged(DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ConfigurationHelper.Sql_Curr_Datetime.Substring(0, 16)))
                                {
                                    // The update prompt needs both the server flag and a version
                                    // difference. When the update is mandatory, Skip is hidden so
                                    // the user can only update.
                                    if (IsUpdateRequired && !Is_CurrVer_DBVer_Equal)
                                    {
                                        lblUpdate.Text = "A New version of the app available in Google Play store. Please update";
                                        updatePopup.IsVisible = true;
                                        slMobNo.IsVisible = false;
                                        if (Is_App_Update_Mandatory != 0)
                                        {
                                            lblUpdate.Text = "Your app version is out dated. Please update to proceed.";
                                            btnSkip.IsVisible = false;
                                        }
                                        btnCancel.IsVisible = false;
                                        IsUpdateRequired = true;

                                    }
                                    else if (!string.IsNullOrEmpty(ConfigurationHelper.Sql_Curr_Datetime) && CommonUtility.isDatetimeChanged(DateTime.Now.ToString("yyyy-MM-dd HH:mm"), ConfigurationHelper.Sql_Curr_Datetime.Substring(0, 16)))
                                    {
                                        IsSystemDateInCorrect = true;
                                        lblUpdate.Text = "Your mobile date/time is incorrect, Please change";
                                        updatePopup.IsVisible = true;
                                        slMobNo.IsVisible = false;
                                        btnYes.Text = "Update";
                                        btnSkip.IsVisible = false;
                                        btnCancel.IsVisible = false;
                                    }

                                }

                                else if (!string.IsNullOrEmpty(Mobile_OS_version))
                                {
                                    // The OS prompt's only button closes the app, because
                                    // IsOSupdateRequired makes Update_App_Click skip opening
                                    // anything.
                                    lblUpdate.Text = $"Your android version {Mobile_OS_version} doesn't support. Please update to {ConfigurationHelper.MinAndroidSupport} start with SolviTia";
                                    btnYes.Text = "OK";
                                    updatePopup.IsVisible = true;
                                    slMobNo.IsVisible = false;
                                    btnSkip.IsVisible = false;
                                    btnCancel.IsVisible = false;
                                    IsOSupdateRequired = true;
                                }
                                else
                                {
                                    // No prompt is needed, so the push token is initialised and
                                    // MasterDriver opens with the server-returned number and the
                                    // trip to notify.
                                    lblActivityText.Text = "Authenticating...";
                                    InitializeFirebaseToken(mobNo, false);
                                    Navigation.PushAsync(new MasterDriver(mobNo, false, tripNo));

                                }
                            });

                            // Runs on the worker thread right after the UI work is queued,
                            // whichever prompt appears. The versions are 0 when the server did not
                            // flag an update.
                            CommonUtility.validateAndDownloadConfigurations(DBGeoZoneVersion, DBPortVersion, DBSpeedVersion,
                            DBDeviationRadiusVersion, DBGPSFacilitiesVersion, DBStartEndRangeVersion);
                        }
                        else if (errCheck == Constants.No_Temp_errorCode)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                slMobNo.IsVisible = true;
                            });
                        }
                        else if (errCheck == Constants.No_GPRS_errorCode)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The second argument is true only when the temp file exists and
                                // the code is not session-expired. For example, with a temp file
                                // and a session-expired code it is false.
                                Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(errCheck), 0, "HOMEPAGE"),
                                    GetMobileDetails.IsTempFileExist() ? errCheck == Constants.server_sessionExpiredCode ? false : true : false));

                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(errCheck), 0, "HOMEPAGE"),
                                    GetMobileDetails.IsTempFileExist() ? errCheck == Constants.server_sessionExpiredCode ? false : true : false));
                            });
                        }



                    }
                    else
                    {
                        // Authentication succeeded but the driver is not active, so the user must
                        // enter a number manually.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            slMobNo.IsVisible = true;
                        });

                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Session-expired and insert-SIM errors also reveal the entry form behind
                        // the alert.
                        if (error == Constants.server_sessionExpiredCode || error == Constants.insertSIM_errorCode)
                        {
                            slMobNo.IsVisible = true;
                        }
                        // Passes true only when the temp file exists and the error is not
                        // session-expired.
                        Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(error), 0, "HOMEPAGE"),
                            GetMobileDetails.IsTempFileExist() ? error != Constants.server_sessionExpiredCode ? true : false : false));
                    });

                }

            }
            else if (err == Constants.No_Temp_errorCode)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    slMobNo.IsVisible = true;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // isTemp is true only for the insert-SIM error; every other code passes false.
                    bool isTemp = false;
                    if (err == Constants.insertSIM_errorCode)
                    {
                        isTemp = true;
                    }
                    Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "HOMEPAGE"), isTemp));

                });
            }
        }
        /// <summary>
        /// Compares versions with System.Version, so each string must parse (for example "1.4.2").
        /// The flags change only when the current version is below the server version. For example,
        /// current 1.2, server 1.4 and minimum 1.3 give Is_CurrVer_DBVer_Equal false and
        /// Is_App_Update_Mandatory 1. If the current version is 1.4 or higher, the defaults true
        /// and 0 stay.
        /// </summary>
        private void IsVersionChanged(ref bool Is_CurrVer_DBVer_Equal, ref int Is_App_Update_Mandatory)
        {
            string currVer = Constants.Curr_Version;
            string dbVer = DBAppVersion;
            string minVer = MinimumVersion;
            Version currentvers = new Version(currVer);
            Version dbvers = new Version(dbVer);
            Version minvers = new Version(minVer);
            if ((currentvers.CompareTo(dbvers)) < 0)
            {
                Is_CurrVer_DBVer_Equal = currentvers.Equals(dbvers);
                Is_App_Update_Mandatory = currentvers.CompareTo(minvers) < 0 ? 1 : 0;
            }
        }
        /// <summary>
        /// Sends an AUTHENTICATE request built from the stored phone details with OTP "NA". It
        /// returns true for any reply without an Error, even for an inactive driver; the ref values
        /// are set only for active drivers. A null reply returns false and leaves err unchanged.
        /// </summary>
        private bool Authenticate(ref string mobNo, ref string tripPending, ref string tripAccepted, ref string err)
        {
            PhoneDetails pd = new PhoneDetails();
            HttpHelper http = new HttpHelper();
            MobileDetails Output = new MobileDetails();
            pd = GetMobileDetails.ReadMobiledetails();
            pd.MobileNumber = mobNo;
            pd.OTP = "NA";
            pd.ValidateFlag = "AUTHENTICATE";
            Output = http.AuthenticateService(pd);
            // Static configuration values are reloaded after every call, whatever the result.
            CommonUtility.SetConfigValInStaticVars();
            if (Output != null && string.IsNullOrEmpty(Output.Error))
            {
                if (Output.Is_Active_Driver)
                {
                    mobNo = Output.MobileNumber;
                    tripPending = Output.PendingTrip;
                    tripAccepted = Output.AcceptedTrip;
                    UpdateDriverConfig(Output);
                }
                // A RedirectTimer of 0 keeps the current configured value.
                if (Output.RedirectTimer != 0)
                {
                    ConfigurationHelper.RedirectTimer = Output.RedirectTimer;
                }
                // Version fields are overwritten only when the server flags an update, so they
                // otherwise keep their earlier values.
                if (Output.IsUpdateRequired)
                {
                    this.IsUpdateRequired = Output.IsUpdateRequired;
                    this.DBAppVersion = Output.LatestVersion;
                    this.MinimumVersion = Output.MinimumVersion;
                    this.DBGeoZoneVersion = Output.GeoZoneVersion;
                    this.DBSpeedVersion = Output.SpeedVersion;
                    this.DBPortVersion = Output.PortVersion;
                    this.DBDeviationRadiusVersion = Output.DeviationRadVersion;
                    this.DBGPSFacilitiesVersion = Output.GPSFacVersion;
                    this.DBStartEndRangeVersion = Output.StartEndRadiusVer;
                }
                // The server time stored here is what ValidateUser compares with the device clock.
                ConfigurationHelper.Sql_Curr_Datetime = Output.SqlCurrentDatetime;
                return true;
            }
            else if (Output != null && !string.IsNullOrEmpty(Output.Error))
            {
                err = Output.Error;
                return false;
            }

            return false;
        }
        /// <summary>
        /// Copies the driver's trip, name and IDs into ConfigurationHelper statics, turning null
        /// strings into empty ones. The platform in-memory store is written only when its saved
        /// MOBILE_NUM is missing or differs from the returned number, while the statics are always
        /// refreshed. Exceptions are logged on a background task and not rethrown.
        /// </summary>
        private void UpdateDriverConfig(MobileDetails output)
        {
            try
            {
                ConfigurationHelper.previous_inprogress_TripNumber = string.IsNullOrEmpty(output.PendingTrip) ? string.Empty : output.PendingTrip;
                ConfigurationHelper.previous_inprogress_TripDate = string.IsNullOrEmpty(output.PendingTripDate) ? string.Empty : output.PendingTripDate;
                //[Feature]-DriverName handling updated
                ConfigurationHelper.driverName = string.IsNullOrEmpty(output.DriverName) ? string.Empty : output.DriverName;
                string lastDriverMobNo = DependencyServicesHelper.GetFieldInMemory("MOBILE_NUM");
                if (string.IsNullOrEmpty(lastDriverMobNo) || lastDriverMobNo != output.MobileNumber)
                {
                    DependencyServicesHelper.SetFieldInMemory("DRIVER_ID", output.DriverID.ToString());
                    DependencyServicesHelper.SetFieldInMemory("FACILITY_ID", output.FacilityID.ToString());
                    DependencyServicesHelper.SetFieldInMemory("CITY_ID", output.CityID.ToString());
                    DependencyServicesHelper.SetFieldInMemory("VEHICLE_ID", output.VehicleID.ToString());
                }
                //[Optimisation]-In Memory Varibles are used
                ConfigurationHelper.Driver_ID = output.DriverID;
                ConfigurationHelper.Driver_VehicleID = output.VehicleID;
                ConfigurationHelper.Driver_FacilityID = output.FacilityID;
                ConfigurationHelper.Driver_CityID = output.CityID;
                // Called after Driver_CityID is set, so the city-wise range uses the new city.
                CommonUtility.SetWithinRangeCityWise();
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
            }
        }
        /// <summary>
        /// Resolves the platform notification service through DependencyService. Exceptions reach
        /// InitializeFirebaseToken, which logs them.
        /// </summary>
        private void InitPushNotification(string mobilenumber, bool isNewTokenNeeded)
        {
            var fbnotification = DependencyService.Get<IFirebaseNotificationManager>();
            fbnotification.InitializeFirebaseMessagingService(mobilenumber, isNewTokenNeeded);
        }
        #region Popup button actions
        public void Cancel_Click(object sender, EventArgs e)
        {
            GetMobileDetails.CloseApplication();
        }
        /// <summary>
        /// If the OS is unsupported, nothing is opened. If the date is wrong, the date settings
        /// open; otherwise the store page opens. In every case the app then closes.
        /// </summary>
        public void Update_App_Click(object sender, EventArgs e)
        {
            if (!IsOSupdateRequired)
            {
                if (!IsSystemDateInCorrect)
                {
                    Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=solvitia.solvitia"));
                }
                else
                {
                    GetMobileDetails.OpenDateSettings();
                }
            }
            GetMobileDetails.CloseApplication();
        }
        /// <summary>
        /// Hides the prompt. With a temp file present, login continues to MasterDriver using the
        /// stored number and no trip number; otherwise the entry form is shown.
        /// </summary>
        public void Skip_Clicked(object sender, EventArgs e)
        {
            updatePopup.IsVisible = false;
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (GetMobileDetails.IsTempFileExist())
                {
                    InitializeFirebaseToken(mobNo, false);
                    await Navigation.PushAsync(new MasterDriver(TempConfigDetails.Instance.MobileNumber));
                }
                else
                {
                    slMobNo.IsVisible = true;
                }
            });
        }
        #endregion

        /// <summary>
        /// Runs three checks in order and shows the first failure: the entry is empty, the entry is
        /// not all digits or has the wrong length, or the server does not recognise the number. It
        /// returns true only when all three pass.
        /// </summary>
        private async Task<bool> ValidateMobileNo()
        {
            givenMobileNo = txtMobNo.Text;
            var responseStatus = string.Empty;
            if (string.IsNullOrEmpty(givenMobileNo))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtMobNo.Unfocus();
                    lbError.Text = "Enter the mobile number";
                });

                return false;
            }
            // The shared details are reloaded before MobileNumber is set, so a stale number from
            // an earlier attempt is replaced.
            ReadMobiledetails();
            // Trimmed only after the empty check, so a whitespace-only entry gets past that check
            // and then fails the numeric test.
            givenMobileNo = txtMobNo.Text.Trim();
            details.MobileNumber = givenMobileNo;
            if (!long.TryParse(givenMobileNo, out _) || givenMobileNo.Length != Constants.Mobile_Number_Max_Length)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtMobNo.Unfocus();
                    Navigation.PushPopupAsync(new NormalOkAlert("Invalid mobile number. Kindly enter the registered mobile number.", false));
                });
                return false;
            }
            else if (!ValidateMobNoWithSolviTiaData(out responseStatus))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    txtMobNo.Unfocus();
                    // An inactive driver gets a fixed popup. Any other code must be numeric and is
                    // shown inline under the entry.
                    if (responseStatus == Constants.driver_Inactive)
                    {
                        Navigation.PushPopupAsync(new NormalOkAlert("Your mobile number is not registered with us.Try with a registered number.", false));
                    }
                    else
                    {
                        lbError.Text = CommonUtility.GetResultdescription(Convert.ToInt32(responseStatus), 0, "HOMEPAGE");
                    }

                });
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends a TRANSPORT request with the shared details. It reports "0" for an active driver,
        /// driver_Inactive for a known but inactive one, and the server's Error text otherwise.
        /// </summary>
        public static bool ValidateMobNoWithSolviTiaData(out string responseStatus)
        {
            details.ValidateFlag = "TRANSPORT";
            details.OTP = "NA";
            MobileDetails result = new MobileDetails();
            result = helper.AuthenticateService(details);
            if (string.IsNullOrEmpty(result.Error))
            {
                if (result.Is_Active_Driver)
                {
                    responseStatus = "0";
                    return true;
                }
                responseStatus = Constants.driver_Inactive;
                return false;
            }
            responseStatus = result.Error;
            return false;
        }

        public static void ReadMobiledetails()
        {
            // Replaces the shared static object, so any flags set on the old one are lost.
            details = GetMobileDetails.ReadMobiledetails();
        }
        /// <summary>
        /// Cuts the text to the maximum length and drops the last character when a dot appears. For
        /// example, typing "12." leaves "12". Each assignment raises this handler again, and the
        /// shorter text then passes both checks.
        /// </summary>
        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue.Length > Constants.Mobile_Number_Max_Length)
            {
                txtMobNo.Text = txtMobNo.Text.Remove(Constants.Mobile_Number_Max_Length);
            }
            if (e.NewTextValue.Contains("."))
            {
                txtMobNo.Text = txtMobNo.Text.Remove(e.NewTextValue.Length - 1);
            }
        }
        void Entry_Completed(object sender, EventArgs e)
        {
            Submit_Click(sender, e);
        }


        /// <summary>
        /// Shows the indicator on the main thread while ExecuteLogin runs on a worker thread.
        /// </summary>
        private async void Submit_Click(object sender, EventArgs e)
        {

            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = "Logging In...";

            //Execute login
            await Task.Run(ExecuteLogin);


            // Stop our activity indicator from spinning
            ShowActivityInd.IsVisible = false;


        }
        /// <summary>
        /// Device checks run first, with an empty number and the APPPAGE context. A missing GPS fix
        /// triggers the GPS prompt instead of an alert, and only a validated number leads to the
        /// OTP view.
        /// </summary>
        private async void ExecuteLogin()
        {

            
            var err = GetMobileDetails.BasicValidations("APPPAGE", string.Empty, true);
            if (string.IsNullOrEmpty(err))
            {

                //Validating MobileNumber using SIMSerialNumber
                bool validated = await asyncValidationCheck();

                if (validated)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        txtMobNo.Unfocus();

                        OTP_Page();
                    });

                }
            }
            else
            {
                if (err == Constants.No_GPS_errorCode)
                {
                    DependencyServicesHelper.CallGetIsGPSEnabled();
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Convert.ToInt32(err), 0, "HOMEPAGE"), false));

                    });
                }
            }
        }
        private async Task<bool> asyncValidationCheck()
        {
            return await ValidateMobileNo();
        }

        /// <summary>
        /// Closes the app and returns true, so the back press is consumed and no page is popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            GetMobileDetails.CloseApplication();
            return true;
        }

        /// <summary>
        /// Called on the main thread, so it changes the UI directly. If OTP creation on the worker
        /// thread fails, it restores the buttons and shows a network-error alert; otherwise it
        /// starts the countdown.
        /// </summary>
        private async void OTP_Page()
        {
            //Page Visualizations
            slGrids.IsVisible = true;
            slMobNo.IsVisible = false;
            slButtons.IsVisible = false;

            //OTP generate and SMS, off the main thread
            if (!await Task.Run(() => CreateOTP_SendSMS()))
            {
                //If OTP generation fails
                slGrids.IsVisible = false;
                runtimer = false;
                Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_Network_error, 0, "HOMEPAGE"), false));
                slButtons.IsVisible = true;
                return;
            }

            //OTP generated and sent 
            lblOTP.Text = "Waiting for OTP.....";

            //Start the Timer
            Start_Counter();
        }


        /// <summary>
        /// Only the indicator is handled here; ExecuteRegenerate does the work on a worker thread.
        /// </summary>
        private async void Button_RegenerateOTP(object sender, EventArgs args)
        {

            //intialising the regeneration           
            ShowActivityInd.IsVisible = true;
            lblActivityText.Text = "Regenerating OTP...";

            //Executing the regeneration
            await Task.Run(ExecuteRegenerate);

            //Stop our activity indicator from spinning
            ShowActivityInd.IsVisible = false;


        }
        //Method for execution OTP regeneration
        private void ExecuteRegenerate()
        {

            runtimer = false;
            //OTP generate and SMS
            if (!CreateOTP_SendSMS())
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    //If OTP generation fails
                    Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_Network_error, 0, "HOMEPAGE"), false));
                    runtimer = false;
                    slButtons.IsVisible = true;
                    slGrids.IsVisible = false;
                });
                return;
            }
            //OTP generated and sent Page Visualizations
            Device.BeginInvokeOnMainThread(() =>
            {
                lblOTP.Text = "Waiting for OTP.....";
                slMobNo.IsVisible = false;
                slGrids.IsVisible = true;
            });


            //Start the Timer
            Start_Counter();
        }
        /// <summary>
        /// Returns to the empty entry form and clears any earlier error and text.
        /// </summary>
        private void Button_GoToHome(object sender, EventArgs args)
        {
            slGrids.IsVisible = false;
            slButtons.IsVisible = false;
            slMobNo.IsVisible = true;
            lbError.Text = string.Empty;
            txtMobNo.Text = string.Empty;
            txtMobNo.Placeholder = "Enter here   ";
        }
        /// <summary>
        /// Counts down in whole minutes: OTPTimer is the starting minute value, and the inner loop
        /// ticks 59 to 0 once per second. With OTPTimer 2, minutes and second run 2, 1, 0 together,
        /// the display shows 02:59 down to 00:00, and after the last minute second is 0, which
        /// triggers the timeout. The minute label is always prefixed with "0".
        /// </summary>
        private async Task ShowingTimer(Label minuteView, Label secondView)
        {
            try
            {
                var seconds = ConfigurationHelper.OTPTimer;


                slButtons.IsVisible = false;


                for (int second = seconds + 1, minutes = --second, _ = minutes; minutes >= 0; minutes--, _ = --second)
                {
                    for (int sec = 59; sec >= 0; sec--)
                    {
                        if (sec < 10)
                        {
                            secondView.Text = "0" + sec;
                        }
                        else
                        {
                            secondView.Text = Convert.ToString(sec);
                        }
                        minuteView.Text = "0" + minutes;

                        await Task.Delay(1000);

                        // Checked after every delay. The SMS handler, regenerate, failure paths
                        // and OnDisappearing clear it, and the countdown then ends without a
                        // timeout alert.
                        if (!runtimer)
                        {

                            return;
                        }
                    }

                    // Timeout: the SMS receiver is unregistered, the OTP grid is replaced by the
                    // buttons so the user can regenerate, and an alert explains the delay.
                    if (second == 0)
                    {
                        slMobNo.IsVisible = false;
                        GetMobileDetails.RegisterSMS(false);
                        slGrids.IsVisible = false;
                        slButtons.IsVisible = true;
                        runtimer = false;

                        await Navigation.PushPopupAsync(new NormalOkAlert("Delay in sending SMS or registered SIM is not inserted in your mobile.", false));

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and its message shown in an alert.
                await Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                Device.BeginInvokeOnMainThread(() =>
                {
                    PopupNavigation.PushAsync(new NormalOkAlert(ex.Message, false));
                });
            }
        }
        /// <summary>
        /// Compares the SMS text with pin. On a mismatch, it resets to the buttons view and
        /// returns. On a match, it confirms with the server using OTP_MATCHED; for an active driver
        /// it then stores the configuration, starts location updates, unregisters the retriever and
        /// opens MasterDriver.
        /// </summary>
        private void AuthenticateDetails(string pin_OTP)
        {
            MobileDetails output = new MobileDetails();

            try
            {

                if (HomePage.pin == pin_OTP)
                {
                    details.ValidateFlag = "OTP_MATCHED";
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        slGrids.IsVisible = false;
                        //Authentication failed. OTP mismatch
                        details.ValidateFlag = "OTP_NOT_MATCHED";
                        slButtons.IsVisible = true;
                        slMobNo.IsVisible = false;
                        runtimer = false;

                        PopupNavigation.PushAsync(new NormalOkAlert("The SMS OTP is not matching. Please retry.", false));
                    });


                    return;
                }

                //Service Call
                output = helper.AuthenticateService(details);
                // A null reply shows a network-error alert. A reply for an inactive driver with no
                // error does nothing here.
                if (output != null)
                {

                    if (output.Is_Active_Driver)
                    {
                        mobNo = output.MobileNumber;
                        UpdateDriverConfig(output);

                        if (output.IsUpdateRequired)
                        {
                            this.IsUpdateRequired = output.IsUpdateRequired;
                            this.DBAppVersion = output.LatestVersion;
                            this.MinimumVersion = output.MinimumVersion;
                            this.DBGeoZoneVersion = output.GeoZoneVersion;
                            this.DBSpeedVersion = output.SpeedVersion;
                            this.DBPortVersion = output.PortVersion;
                            this.DBDeviationRadiusVersion = output.DeviationRadVersion;
                            this.DBGPSFacilitiesVersion = output.GPSFacVersion;
                            this.DBStartEndRangeVersion = output.StartEndRadiusVer;
                        }
                        ConfigurationHelper.Sql_Curr_Datetime = output.SqlCurrentDatetime;
                        // The same trip test as in ValidateUser: a pending trip or an AcceptedTrip
                        // above 0 starts route tracking, and otherwise normal driver mode starts.
                        if (!string.IsNullOrEmpty(output.PendingTrip) || Convert.ToInt32(output.AcceptedTrip) > 0)
                        {
                            bool isAcceptedTrip = Convert.ToInt32(output.AcceptedTrip) > 0 ? true : false;
                            if (!GetMobileDetails.CheckGPSStatus())
                            {
                                DependencyServicesHelper.CallGetIsGPSEnabled();
                            }
                            //[Deviation] PendingTrip and isAccepted will be used for calculating routes.
                            //isLogout will be false
                            DependencyServicesHelper.StartLocationUpdates(mobNo, output.PendingTrip, isAcceptedTrip, false);
                        }
                        else
                        {
                            //Normal Driver mode
                            //isLogout will be false
                            DependencyServicesHelper.StartLocationUpdates(mobNo, string.Empty, false, true);
                        }
                        //Making the reciever unregistered
                        GetMobileDetails.RegisterRetrieverSMS(false);
                        //toast
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            DependencyServicesHelper.ShowMessage("OTP authenticated successfully.");
                        });

                        // Navigates with the number typed on this page, which is
                        // details.MobileNumber, not the number the server returned.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            InitializeFirebaseToken(mobNo, false);
                            //Next Page

                            await Navigation.PushAsync(new MasterDriver(details.MobileNumber));
                        });

                        // Runs on the worker thread; the versions stay 0 unless this reply or an
                        // earlier one flagged an update.
                        CommonUtility.validateAndDownloadConfigurations(DBGeoZoneVersion, DBPortVersion, DBSpeedVersion,
                            DBDeviationRadiusVersion, DBGPSFacilitiesVersion, DBStartEndRangeVersion);
                    }
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        slGrids.IsVisible = false;
                        slButtons.IsVisible = true;
                        slMobNo.IsVisible = false;

                        Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_Network_error, 0, "HOMEPAGE"), false));
                        runtimer = false;

                    });
                }
            }

            finally
            {


                // Runs on every path. The flag is still OTP_MATCHED only when the server was
                // asked, and an Error in that reply shows the network-error alert.
                if (details.ValidateFlag == "OTP_MATCHED")
                {
                    if (!string.IsNullOrEmpty(output.Error))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            slGrids.IsVisible = false;
                            slButtons.IsVisible = true;
                            slMobNo.IsVisible = false;

                            Navigation.PushPopupAsync(new NormalOkAlert(CommonUtility.GetResultdescription(Constants.response_Network_error, 0, "HOMEPAGE"), false));
                            runtimer = false;
                        });
                    }

                }
            }
        }

        /// <summary>
        /// Push setup failures are logged in the background and do not stop navigation.
        /// </summary>
        private void InitializeFirebaseToken(string mobNo, bool isNewTokenNeeded)
        {


            try
            {
                InitPushNotification(mobNo, isNewTokenNeeded);
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
            }
        }
        /// <summary>
        /// Registers and starts the SMS retriever before the OTP request, so a reply SMS is not
        /// missed. The server's Timer string sets OTPTimer, and the returned OTP is stored in pin.
        /// It returns true only when an OTP came back; an exception unregisters the retriever and
        /// returns false.
        /// </summary>
        private bool CreateOTP_SendSMS()
        {
            try
            {
                details.ValidateFlag = "OTP";
                details.OTP = "NA";
                MobileDetails output = new MobileDetails();
                GetMobileDetails.RegisterRetrieverSMS(true);
                //Initiating the SMS Retriever
                GetMobileDetails.InitiateSMSRetrieverAPI();

                output = helper.AuthenticateService(details);
                if (output != null)
                {
                    if (!string.IsNullOrEmpty(output.Timer))
                    {
                        ConfigurationHelper.OTPTimer = Convert.ToInt32(output.Timer);
                    }
                    if (!string.IsNullOrEmpty(output.OTP))
                    {
                        pin = output.OTP;
                        return true;
                    }
                    else
                    {

                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Task.Run(() =>
                {
                    helper.ExceptionLogService(ex);
                });
                GetMobileDetails.RegisterRetrieverSMS(false);
                return false;
            }
        }
        /// <summary>
        /// Each tap queues its own reset of clicked after 500 ms, so only the first tap dials. For
        /// example, taps at 0 ms and 200 ms dial once, and the flag clears at 500 ms.
        /// </summary>
        private void OnCallClicked(object sender, EventArgs e)
        {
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
        /// <summary>
        /// runtimer is set before the countdown is queued, so the SMS handler accepts a message
        /// right away. The countdown runs on the main thread because it updates labels.
        /// </summary>
        private void Start_Counter()
        {

            runtimer = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await ShowingTimer(_minuteView, _secondView);
            });
        }
        /// <summary>
        /// Stops any countdown and removes this page's two MessagingCenter subscriptions.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            runtimer = false;
            MessagingCenter.Unsubscribe<ICommonReceiver, int>(this, "CommonReceiver");
            MessagingCenter.Unsubscribe<IReadSMS, string>(this, "SmsOtpReader");
        }
    }
}
