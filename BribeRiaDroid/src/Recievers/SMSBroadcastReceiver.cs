/*
 * Receives the Play Services SMS Retriever broadcast, picks out a one-time code and publishes it
 * to Xamarin.Forms subscribers. On success, the message body must contain a keyword phrase; the
 * first run of digits is then sent on MessagingCenter under "SmsOtpReader", with IReadSMS as the
 * sender type. On timeout, it restarts retrieval only while no mobile number is stored and no temp
 * file exists. All exceptions are swallowed, so failures send nothing.
 */
namespace BribeRia.Droid.Recievers
{
    using Android.App;
    using Android.Content;
    using Android.Gms.Auth.Api.Phone;
    using Android.Gms.Common.Apis;
    using Android.OS;
    using BribeRia.HelperClasses;
    using BribeRia.Interfaces;
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Xamarin.Forms;

    /// <summary>
    /// Exported so the Play Services SMS Retriever, which runs outside this app's process, can
    /// deliver the retrieved-SMS broadcast here; only a sender holding its SEND permission can.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Permission = SmsRetriever.SendPermission)]
    [IntentFilter(new[] { SmsRetriever.SmsRetrievedAction })]

    public class SMSBroadcastReceiver : BroadcastReceiver, IReadSMS
    {
        private static readonly string[] OtpMessageBodyKeywordSet = { "for registering with Fleetline driver mobile application" };
        public static SMSBroadcastReceiver instance = null;
        private static Activity _activity;
        public string message = "", address = "";

        // Lazily creates one shared receiver. On first access it also captures the current Forms
        // context as the activity; if that context is not an Activity, _activity stays null.
        public static SMSBroadcastReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SMSBroadcastReceiver();
                    if (_activity == null)
                        _activity = Xamarin.Forms.Forms.Context as Activity;

                }
                return instance;
            }
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                if (SmsRetriever.SmsRetrievedAction != intent.Action)
                    return;

                Bundle extrasBundle = intent.Extras;
                if (extrasBundle == null)
                    return;

                // The retriever reports its outcome as a Statuses object in the extras. Only
                // Success and Timeout are handled; any other status code leaves the switch and
                // does nothing.
                var status = (Statuses)extrasBundle.Get(SmsRetriever.ExtraStatus);

                switch (status.StatusCode)
                {
                    case CommonStatusCodes.Success:

                        var message = (string)extrasBundle.Get(SmsRetriever.ExtraSmsMessage);

                        // Messages without a keyword phrase are ignored, so unrelated SMS never
                        // reach subscribers. This local message shadows the instance field, which
                        // OnReceive leaves unchanged.
                        bool hasMatch = OtpMessageBodyKeywordSet.Any(k => message.Contains(k));
                        if (!hasMatch)
                            return;

                        var result = ExtractNumber(message);
                        var slot = extrasBundle.GetInt("slot", -1);
                        var subs = extrasBundle.GetInt("subscription", -1);
                        MessagingCenter.Send<IReadSMS, string>(this, "SmsOtpReader", result);

                        break;
                    case CommonStatusCodes.Timeout:
                        {
                            try
                            {
                                ClearAbortBroadcast();

                                if (string.IsNullOrEmpty(GetMobileDetails.ReadTempField("MobileNo")))
                                {
                                    if (!GetMobileDetails.IsTempFileExist())
                                    {
                                        GetMobileDetails.InitiateSMSRetrieverAPI();
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        // Returns only the first contiguous digits: "Code 4821 for registering..." gives "4821".
        // Text with no digits yields an empty string, because Match.Value is empty when nothing
        // matches.
        private static string ExtractNumber(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return "";
            }
            return Regex.Match(text, "\\d+").Value;
        }

        public void GetMySMSOTP()
        {

        }
    }
}
