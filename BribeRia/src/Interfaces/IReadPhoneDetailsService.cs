/*
 * Declares device services: saving and reading authentication details in a temp file, reading
 * phone, GPS and network state, registering or unregistering several receivers, and reporting
 * device specifications such as RAM size and Android version.
 */
using System.Collections.ObjectModel;
using BribeRia.ModelClasses;

namespace BribeRia.Interfaces
{
    public interface IReadPhoneDetailsService
    {
        /// <summary>
        /// Takes a token, mobile number and config collection and returns the resulting
        /// AuthenticationDetails.
        /// </summary>
        AuthenticationDetails SetTempFile(string token, string mobileNumber, Collection<ConfigDetails> configdetails);

        void UpdateToken(string token);


        string ReadTempField(string field);
        PhoneDetails GetMyPhoneDetails();
        bool CheckGPSStatus();
        bool CheckDataStatus();
        string GetNetworkConnectionName();
        string GetMobileABI();
        bool IsTempFileExist();
        AuthenticationDetails ReadTempFile();
        void CloseApplication();
        /// <summary>
        /// Each Register method takes isRegister, with true to register and false to unregister.
        /// </summary>
        void RegisterSMS(bool isRegister);

        void RegisterRetrieverSMS(bool isRegister);
        void InitiateSMSRetrieverAPI();
        void RegisterGPS(bool isRegister);
        void RegisterGPRS(bool isRegister);
        void RegisterGeofenceReceiver(bool isRegister);

        void RegisterOverSpeedReceiver(bool isRegister);

        void RegisterOnResumeReceiver(bool isRegister);

        void RegisterOnSleepReceiver(bool isRegister);

        bool IsNotificationPolicyAccessGranted();

        void OpenDateSettings();

        bool LogOut();

        string GetRAMSize();

        string GetAndroidVersion();

        string GetAndroidVersionSpecifications();

        /// <summary>
        /// Returns a string rather than a bool despite its Is prefix.
        /// </summary>
        string IsBackGroundDataEnabled();
    }
}
