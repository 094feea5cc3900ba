// Stand-in for the trip back end (see ServerHost.cs): the shape of seed.json and the records the
// server keeps while it runs. Drivers, facilities and associates come from the seed as they are;
// trips are built from it on the day the server starts.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BribeRia.Server
{
    public sealed class Seed
    {
        public string AppVersion { get; set; }
        public string MinimumAppVersion { get; set; }
        public int OtpTimerMinutes { get; set; }
        public string OtpSms { get; set; }
        public string AppHash { get; set; }
        public double SpeedKmph { get; set; }
        public List<ConfigEntry> Config { get; set; }
        public Dictionary<string, List<JsonObject>> Reasons { get; set; }
        public Dictionary<string, MasterList> MasterLists { get; set; }
        public List<FacilityRecord> Facilities { get; set; }
        public List<DriverRecord> Drivers { get; set; }
        public List<AssociateRecord> Associates { get; set; }
        public List<SeedTrip> Trips { get; set; }

        public static Seed Load(string path)
        {
            Stream stream = path != null ? File.OpenRead(path)
                : typeof(Seed).Assembly.GetManifestResourceStream("seed.json");
            using (stream)
            {
                return JsonSerializer.Deserialize<Seed>(stream, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
        }
    }

    public sealed class ConfigEntry
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string KeyDesc { get; set; }
    }

    public sealed class MasterList
    {
        public double Version { get; set; }
        public JsonArray Rows { get; set; }
    }

    public sealed class FacilityRecord
    {
        public int FacilityID { get; set; }
        public string Name { get; set; }
        public int CityID { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public sealed class DriverRecord
    {
        public int DriverID { get; set; }
        public string MobileNo { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public int VehicleID { get; set; }
        public string VehicleNo { get; set; }
        public int FacilityID { get; set; }
        public int CityID { get; set; }
        public string LicenseNo { get; set; }
        public int Experience { get; set; }
        public string BadgeNumber { get; set; }
        public string LicenseExpiry { get; set; }
        public string DOB { get; set; }
        public string VendorName { get; set; }
        public string BadgeExpiry { get; set; }
        public bool IsOwner { get; set; }
        /// <summary>The FCM token the phone last registered through pushinstancetoken.</summary>
        public string PushToken { get; set; }
    }

    public sealed class AssociateRecord
    {
        public string AssociateID { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public string Address { get; set; }
        public string NodalPoint { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string Phone { get; set; }
    }

    public sealed class SeedTrip
    {
        public string TripNumber { get; set; }
        public string Driver { get; set; }
        public int DayOffset { get; set; }
        public string ShiftTime { get; set; }
        public string Type { get; set; }
        public int FacilityID { get; set; }
        public int SealType { get; set; }
        public string EscortName { get; set; }
        public string EscortMobileNo { get; set; }
        public List<string> Associates { get; set; }
        public int Status { get; set; }
    }

    /// <summary>One trip as the server keeps it: its stops in route order and everything the actions changed.</summary>
    public sealed class TripRecord
    {
        public string TripNumber { get; set; }
        /// <summary>Mobile number of the driver it is allocated to; null while unallocated.</summary>
        public string DriverMobile { get; set; }
        public DateTime Date { get; set; }
        /// <summary>Arrival at the facility (pickup) or departure from it (drop).</summary>
        public DateTime ShiftTime { get; set; }
        public bool IsPickup { get; set; }
        public FacilityRecord Facility { get; set; }
        public int SealType { get; set; }
        public string EscortName { get; set; }
        public string EscortMobileNo { get; set; }
        public List<TripStop> Stops { get; set; } = new List<TripStop>();
        /// <summary>Action id of the last state change: 0 scheduled, 1 accepted, 3 started, 4 ended, 9 panic end, 11 ride to facility, 12 cancelled.</summary>
        public int Status { get; set; }
        public DateTime? RideStart { get; set; }
        public DateTime? RideEnd { get; set; }
        public string StartLat { get; set; }
        public string StartLong { get; set; }
        public string EndReason { get; set; }
        /// <summary>Odometer distance (m) the app sent with the end action.</summary>
        public string DistanceTravelled { get; set; }
        /// <summary>Drivers who rejected it; a trip is taken off its driver on reject.</summary>
        public HashSet<string> RejectedBy { get; } = new HashSet<string>();
        public List<GpsPoint> Gps { get; } = new List<GpsPoint>();
    }

    public sealed class TripStop
    {
        public AssociateRecord Associate { get; set; }
        public int Sequence { get; set; }
        public string CheckInOTP { get; set; }
        public string CheckOutOTP { get; set; }
        public DateTime? CheckIn { get; set; }
        public DateTime? CheckOut { get; set; }
        public DateTime? NoShow { get; set; }
        public string CheckInLat { get; set; }
        public string CheckInLong { get; set; }
        public string CheckOutLat { get; set; }
        public string CheckOutLong { get; set; }
        public string NoShowLat { get; set; }
        public string NoShowLong { get; set; }
        public string NoShowReason { get; set; }
    }

    public sealed class GpsPoint
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
        public long Time { get; set; }
    }

    /// <summary>What the server would have sent to a phone: Kind "SMS" (Text) or "PUSH" (Data, Token).</summary>
    public sealed class OutboxMessage
    {
        public string Kind { get; set; }
        public string Mobile { get; set; }
        public string Token { get; set; }
        public string Text { get; set; }
        public IReadOnlyDictionary<string, string> Data { get; set; }
        public DateTime Time { get; set; }
    }

    /// <summary>One call the app pushed to the server (panic, GPS, geofence, overspeed, exception log, push token), decoded.</summary>
    public sealed class ReceivedPush
    {
        public string Operation { get; set; }
        public string Mobile { get; set; }
        public string Json { get; set; }
        public DateTime Time { get; set; }
    }
}
