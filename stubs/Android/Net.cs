// Stand-in for Android.Net and Android.Telephony (Mono.Android): connectivity, SIM, IMEI and operator
// from the device settings; SmsMessage reads the PDUs the phone builds for an incoming SMS.
using System;
using System.Text;
using Android.StandIn;

namespace Android.Net
{
    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

    public class Uri : Java.Lang.Object
    {
        readonly string _text;
        Uri(string text) { _text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => _text;
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Settings.Network.Connected ? new NetworkInfo(Phone.Settings.Network) : null;
        public bool BackgroundDataSetting => Phone.Settings.BackgroundData;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        readonly NetworkState _state;
        internal NetworkInfo(NetworkState state) { _state = state; }

        public bool IsAvailable => _state.Connected;
        public bool IsConnected => _state.Connected;
        public ConnectivityType Type => (ConnectivityType)Enum.Parse(typeof(ConnectivityType), _state.Type, true);
        public DetailedState GetDetailedState() => _state.Connected ? DetailedState.Connected : DetailedState.Disconnected;

        public sealed class DetailedState : Java.Lang.Object
        {
            readonly string _name;
            DetailedState(string name) { _name = name; }
            public override string ToString() => _name;
            public static readonly DetailedState Connected = new DetailedState("CONNECTED");
            public static readonly DetailedState Connecting = new DetailedState("CONNECTING");
            public static readonly DetailedState Disconnected = new DetailedState("DISCONNECTED");
            public static readonly DetailedState VerifyingPoorLink = new DetailedState("VERIFYING_POOR_LINK");
            public static readonly DetailedState Suspended = new DetailedState("SUSPENDED");
            public static readonly DetailedState Blocked = new DetailedState("BLOCKED");
            public static readonly DetailedState Failed = new DetailedState("FAILED");
        }
    }
}

namespace Android.Telephony
{
    public enum NetworkType
    {
        Unknown = 0, Gprs = 1, Edge = 2, Umts = 3, Cdma = 4, Evdo0 = 5, EvdoA = 6, The1xrtt = 7, Hsdpa = 8, Hsupa = 9,
        Hspa = 10, Iden = 11, EvdoB = 12, Lte = 13, Ehrpd = 14, Hspap = 15, Gsm = 16, Nr = 20
    }

    public enum SimState { Unknown = 0, Absent = 1, PinRequired = 2, PukRequired = 3, NetworkLocked = 4, Ready = 5 }

    public class TelephonyManager : Java.Lang.Object
    {
        public static TelephonyManager FromContext(Content.Context context) => (TelephonyManager)context.GetSystemService(Content.Context.TelephonyService);

        /// <summary>
        /// This returns the configured IMEI with no permission check. Android requires
        /// READ_PHONE_STATE and, from Android 10, refuses ordinary apps with a SecurityException.
        /// </summary>
        public string DeviceId => Phone.Settings.Imei;
        public int PhoneCount => Phone.Settings.Sim.Count;
        public string SimSerialNumber => Phone.Settings.Sim.Ready ? Phone.Settings.Sim.Serial : null;
        public SimState SimState => Phone.Settings.Sim.Ready ? SimState.Ready : SimState.Absent;
        public NetworkType NetworkType => Phone.Settings.Network.Type == "Mobile" ? (NetworkType)Enum.Parse(typeof(NetworkType), Phone.Settings.Network.Subtype, true) : NetworkType.Unknown;
        public string NetworkOperatorName => Phone.Settings.Network.Operator;

        /// <summary>The hidden per-slot getters (getSimSerialNumber(int), getSimState(int)) the app reaches by reflection.</summary>
        public string GetSimSerialNumber(int slot) => slot == 0 ? SimSerialNumber : null;
        public int GetSimState(int slot) => slot == 0 ? (int)SimState : (int)SimState.Absent;
    }

    public class SmsMessage : Java.Lang.Object
    {
        public string OriginatingAddress { get; private set; }
        public string MessageBody { get; private set; }

        /// <summary>The phone's PDU: the sender and the text, each UTF-8, separated by a NUL.</summary>
        internal static byte[] ToPdu(string from, string text) => Encoding.UTF8.GetBytes(from + "\0" + text);

        /// <summary>
        /// This decodes only the NUL-separated UTF-8 form that ToPdu builds, not a real GSM or CDMA
        /// PDU.
        /// </summary>
        public static SmsMessage CreateFromPdu(byte[] pdu)
        {
            var parts = Encoding.UTF8.GetString(pdu).Split(new[] { '\0' }, 2);
            return new SmsMessage { OriginatingAddress = parts[0], MessageBody = parts.Length > 1 ? parts[1] : "" };
        }
    }
}
