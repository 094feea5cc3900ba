/*
 * Listens for incoming SMS broadcasts, picks out a registration one-time code, and hands it to the
 * shared Xamarin.Forms layer through MessagingCenter under the "SmsOtpReader" message. OnReceive
 * decodes each PDU in the intent and keeps the sender and body in public fields. It then sends the
 * four-character code, sends "INVALID_SIM" when matching text arrived on the second SIM slot, or
 * otherwise clears the abort flag. One instance is built by the static constructor and exposed
 * through Instance.
 */
using Android.Content;
using Xamarin.Forms;
using BribeRia.Interfaces;
using System.Threading.Tasks;
using BribeRia.HelperClasses;
using System;
using Android.App;
using BribeRia.Droid;
using Android.Telephony;

[assembly: Dependency(typeof(SMSReceiver))]
namespace BribeRia.Droid
{
    public class SMSReceiver : BroadcastReceiver, IReadSMS
    {
        /// <summary>
        /// Overwritten for every PDU, so after a multi-part broadcast these hold the last part's
        /// sender and body.
        /// </summary>
        public string message = "";
        public string address = "";
        private SMSReceiver()
        {
        }
        private static SMSReceiver instance;
        /// <summary>
        /// Runs once before first use, so Instance normally returns this object and its null branch
        /// is only a fallback.
        /// </summary>
        static SMSReceiver()
        {
            instance = new SMSReceiver();
        }
        public static SMSReceiver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SMSReceiver();
                }

                return instance;
            }
        }
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                string check = "for registering with One transport driver mobile application";
                if (intent.HasExtra("pdus"))
                {
                    var telephonyManager = Android.App.Application.Context.GetSystemService("phone") as TelephonyManager;
                    var simCount = telephonyManager.PhoneCount;
                    int simSlotIndex = 0;
                    // The slot is read only on multi-SIM phones; otherwise it stays 0, so the
                    // first branch below can still match.
                    if (simCount > 1)
                    {
                        // The "slot" extra comes as a number or as text, or not at all (slot 0).
                        simSlotIndex = Convert.ToInt32(intent.Extras.Get("slot")?.ToString() ?? "0");
                    }
                    Java.Lang.Object[] pdus = (Java.Lang.Object[]) intent.Extras.Get("pdus");
                    foreach (Java.Lang.Object pdu in pdus)
                    {
                        SmsMessage sms = SmsMessage.CreateFromPdu((byte[])pdu);
                        address = sms.OriginatingAddress;
                        message = sms.MessageBody;

                        //read all sms and filter appropriate message
                        if ((simSlotIndex == 0 || simCount == 1) && address.Contains("ZenroNo") && message.Contains(check))
                        {
                            // The code starts two characters after the first colon: "code: 4821
                            // for..." gives "4821". If the body is too short after that point,
                            // Substring throws and the catch below logs it.
                            int newIndex = message.IndexOf(":") + 2;
                            string otp = message.Substring(newIndex, 4);
                            // Subscribers must register for sender type IReadSMS and a string
                            // argument to receive the code.
                            Xamarin.Forms.MessagingCenter.Send((IReadSMS)this, "SmsOtpReader", otp);
                        }
                        else if (simSlotIndex == 1 && message.Contains(check))
                        {
                            Xamarin.Forms.MessagingCenter.Send((IReadSMS)this, "SmsOtpReader", "INVALID_SIM");
                        }
                        else
                        {
                            base.ClearAbortBroadcast();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logging runs on a thread-pool task so the receiver returns without waiting for
                // it. A missing telephony service or a non-numeric slot value also ends up here.
                Task.Run(() =>
                {
                    new HttpHelper().ExceptionLogService(ex);
                });
            }

        }

        public void GetMySMSOTP()
        {

        }
    }
}
