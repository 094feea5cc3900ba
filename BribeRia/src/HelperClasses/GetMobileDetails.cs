using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using BribeRia.ConfigurationClass;
using BribeRia.Interfaces;
using BribeRia.ModelClasses;
using Xamarin.Forms;

namespace BribeRia.HelperClasses
{
    /// <summary>
    /// The phone's details and the temp file (the session), read through the platform's
    /// IReadPhoneDetailsService; each call looks the service up again.
    /// </summary>
    public static class GetMobileDetails
    {
        static IReadPhoneDetailsService Service
        {
            get { return DependencyService.Get<IReadPhoneDetailsService>(); }
        }

        #region Temp file
        public static bool IsTempFileExist()
        {
            return Service.IsTempFileExist();
        }

        public static string ReadTempField(string field)
        {
            return Service.ReadTempField(field);
        }

        public static string GetMobileNumberFromTempFile()
        {
            return ReadTempField("MobileNo");
        }

        /// <summary>
        /// Writes the session and its configuration; the request headers take the new token.
        /// </summary>
        public static AuthenticationDetails SetTempFile(string token, string mobileNumber, Collection<ConfigDetails> configdetails)
        {
            var details = Service.SetTempFile(token, mobileNumber, configdetails);
            RefreshStaticTempObject();
            return details;
        }

        public static void UpdateToken(string token)
        {
            Service.UpdateToken(token);
            RefreshStaticTempObject();
        }

        /// <summary>
        /// Deletes the session; the request headers are emptied with it.
        /// </summary>
        public static bool LogOut()
        {
            bool result = Service.LogOut();
            RefreshStaticTempObject();
            return result;
        }

        /// <summary>
        /// Reloads TempConfigDetails from the temp file; without a session both stay empty.
        /// </summary>
        public static void RefreshStaticTempObject()
        {
            try
            {
                AuthenticationDetails details = Service.ReadTempFile();
                TempConfigDetails.Instance.Token = details == null || details.Token == null ? string.Empty : details.Token;
                TempConfigDetails.Instance.MobileNumber = details == null || details.MobileNumber == null ? string.Empty : details.MobileNumber;
            }
            catch (Exception ex)
            {
                Task.Run(() => new HttpHelper().ExceptionLogService(ex));
            }
        }
        #endregion

        #region Phone
        public static PhoneDetails ReadMobiledetails()
        {
            return Service.GetMyPhoneDetails();
        }

        public static bool CheckGPSStatus()
        {
            return Service.CheckGPSStatus();
        }

        public static bool CheckDataStatus()
        {
            return Service.CheckDataStatus();
        }

        public static string GetConnectedNetwork()
        {
            return Service.GetNetworkConnectionName();
        }

        public static string IsBackGroundEnabled()
        {
            return Service.IsBackGroundDataEnabled();
        }

        public static string GetMobileABI()
        {
            return Service.GetMobileABI();
        }

        public static string GetRAMSize()
        {
            return Service.GetRAMSize();
        }

        public static string GetAndroidVersion()
        {
            return Service.GetAndroidVersion();
        }

        public static string GetAndroidVersionSpecifications()
        {
            return Service.GetAndroidVersionSpecifications();
        }

        /// <summary>
        /// Battery level in percent, as text.
        /// </summary>
        public static string GetBatteryStatus()
        {
            return DependencyService.Get<IBattery>().RemainingChargePercent.ToString();
        }

        /// <summary>
        /// The device's Android version when it is below MinAndroidSupport, else "".
        /// </summary>
        public static string IsOSUpdateRequired()
        {
            string deviceVersion = GetAndroidVersion();
            Version device, minimum;
            if (TryParseVersion(deviceVersion, out device) && TryParseVersion(ConfigurationHelper.MinAndroidSupport, out minimum) && device < minimum)
            {
                return deviceVersion;
            }
            return string.Empty;
        }

        /// <summary>
        /// Android versions may have a single part ("9"), which Version does not parse alone.
        /// </summary>
        static bool TryParseVersion(string text, out Version version)
        {
            version = null;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            return Version.TryParse(text.Contains(".") ? text : text + ".0", out version);
        }

        public static bool IsNotificationPolicyAccessGranted()
        {
            return Service.IsNotificationPolicyAccessGranted();
        }

        public static void CloseApplication()
        {
            Service.CloseApplication();
        }

        public static void OpenDateSettings()
        {
            Service.OpenDateSettings();
        }
        #endregion

        #region Receivers
        public static void InitiateSMSRetrieverAPI()
        {
            Service.InitiateSMSRetrieverAPI();
        }

        public static void RegisterSMS(bool isRegister)
        {
            Service.RegisterSMS(isRegister);
        }

        public static void RegisterRetrieverSMS(bool isRegister)
        {
            Service.RegisterRetrieverSMS(isRegister);
        }

        public static void RegisterGPS(bool isRegister)
        {
            Service.RegisterGPS(isRegister);
        }

        public static void RegisterGPRS(bool isRegister)
        {
            Service.RegisterGPRS(isRegister);
        }

        public static void RegisterGeofenceReceiver(bool isRegister)
        {
            Service.RegisterGeofenceReceiver(isRegister);
        }

        public static void RegisterOverSpeedReceiver(bool isRegister)
        {
            Service.RegisterOverSpeedReceiver(isRegister);
        }

        public static void RegisterOnResumeReceiver(bool isRegister)
        {
            Service.RegisterOnResumeReceiver(isRegister);
        }

        public static void RegisterOnSleepReceiver(bool isRegister)
        {
            Service.RegisterOnSleepReceiver(isRegister);
        }
        #endregion

        #region Validations
        /// <summary>
        /// The checks a page runs before a server call. "" when all pass; else the code the caller
        /// branches on: "108" no temp file (login needed), "101" session not this number's or
        /// without token, "106" not the registered SIM, "109" no data connection, "107" GPS off
        /// (actions only). The login page (Page_APP_Page) has no session yet and checks only the
        /// connection and GPS.
        /// </summary>
        public static string BasicValidations(string fromPage, string mobileNo, bool isAction = false)
        {
            try
            {
                if (fromPage != Constants.Page_APP_Page)
                {
                    if (!IsTempFileExist())
                    {
                        return Constants.No_Temp_errorCode;
                    }
                    if (string.IsNullOrEmpty(ReadTempField("Token")) || (!string.IsNullOrEmpty(mobileNo) && mobileNo != GetMobileNumberFromTempFile()))
                    {
                        return Constants.server_sessionExpiredCode;
                    }
                    string registeredSIM = ReadTempField("SIMSerialNo");
                    if (!string.IsNullOrEmpty(registeredSIM) && registeredSIM != ReadMobiledetails().SerialNo)
                    {
                        return Constants.insertSIM_errorCode;
                    }
                }
                if (!CheckDataStatus())
                {
                    return Constants.No_GPRS_errorCode;
                }
                if (isAction && !CheckGPSStatus())
                {
                    return Constants.No_GPS_errorCode;
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                Task.Run(() => new HttpHelper().ExceptionLogService(ex));
                return Constants.server_exceptionCode;
            }
        }
        #endregion
    }
}
