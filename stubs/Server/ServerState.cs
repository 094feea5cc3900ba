// Stand-in for the trip back end (see ServerHost.cs): its state and every answer, computed from the
// seed and from what the app sent. Payloads are the objects the app's ModelClasses read, under their
// JSON names; ServerHost wraps them in the envelopes. Every public member locks the state.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace BribeRia.Server
{
    /// <summary>
    /// Holds the seeded trips, OTPs, session tokens, outgoing SMS and push messages, and received
    /// pushes behind one lock, and builds every reply from them. Login runs in three steps. OTP
    /// gives an active driver a four-digit code and queues its SMS. OTP_MATCHED then uses up an
    /// unexpired code, drops that mobile's old sessions and opens a new token, which AUTHENTICATE
    /// later resolves. Route legs, times and distances are recomputed from the stops on each call,
    /// by haversine distance at the seed's speed, with pickups timed to reach the facility at the
    /// shift time. TripAction and BoardingAction move a trip through statuses 0, 1, 3 or 11, and 4,
    /// 9 or 12, and answer numeric result codes.
    /// </summary>
    public sealed class ServerState
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        readonly object gate = new object();
        readonly Seed seed;
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        readonly Dictionary<string, (string Otp, DateTime Expires)> otps = new Dictionary<string, (string, DateTime)>();
        readonly List<OutboxMessage> outbox = new List<OutboxMessage>();
        readonly List<ReceivedPush> received = new List<ReceivedPush>();
        readonly List<TripRecord> trips = new List<TripRecord>();

        public ServerState(Seed seed)
        {
            this.seed = seed;
            var now = DateTime.Now;
            foreach (var t in seed.Trips)
            {
                trips.Add(BuildTrip(t, now));
            }
        }

        #region Public view (tests, admin)
        public IReadOnlyList<OutboxMessage> Outbox { get { lock (gate) { return outbox.ToList(); } } }
        public IReadOnlyList<ReceivedPush> Received { get { lock (gate) { return received.ToList(); } } }
        public IReadOnlyList<TripRecord> Trips { get { lock (gate) { return trips.ToList(); } } }
        public IReadOnlyList<DriverRecord> Drivers => seed.Drivers;
        public TripRecord FindTrip(string tripNumber) { lock (gate) { return trips.FirstOrDefault(t => t.TripNumber == tripNumber); } }

        /// <summary>The last OTP SMS text sent to a mobile number, or null.</summary>
        public string LastSms(string mobile)
        {
            lock (gate) { return outbox.LastOrDefault(m => m.Kind == "SMS" && m.Mobile == mobile)?.Text; }
        }

        /// <summary>
        /// Allocates a trip to a driver (as the transport desk would) and, when the driver's phone
        /// registered a push token, sends the new-trip push. False when the trip or driver is unknown.
        /// </summary>
        public bool AllocateTrip(string tripNumber, string mobile)
        {
            lock (gate)
            {
                var trip = trips.FirstOrDefault(t => t.TripNumber == tripNumber);
                var driver = Driver(mobile);
                if (trip == null || driver == null || trip.Status >= 3)
                {
                    return false;
                }
                trip.DriverMobile = mobile;
                trip.Status = 0;
                trip.RejectedBy.Remove(mobile);
                if (string.IsNullOrEmpty(driver.PushToken))
                {
                    Console.WriteLine($"[server] trip {tripNumber} allocated to {mobile}: no push token registered, no push sent");
                    return true;
                }
                var (source, destination) = Ends(trip);
                var data = new Dictionary<string, string>
                {
                    ["Message"] = $"New trip {trip.TripNumber} on {trip.Date:dd-MMM-yyyy} at {StartTime(trip).ToString("hh:mm tt", Inv)}",
                    ["tripno"] = trip.TripNumber,
                    ["vehicleno"] = driver.VehicleNo,
                    ["source"] = source,
                    ["destination"] = destination
                };
                Send(new OutboxMessage { Kind = "PUSH", Mobile = mobile, Token = driver.PushToken, Text = data["Message"], Data = data });
                return true;
            }
        }
        #endregion

        #region Sessions and login
        /// <summary>The mobile number of the session the token opened, or null.</summary>
        public string SessionMobile(string token)
        {
            lock (gate) { return token != null && sessions.TryGetValue(token, out var m) ? m : null; }
        }

        /// <summary>
        /// ValidateLogDriverMobileNumber. Returns the ValidationObject payload and, for OTP_MATCHED, the
        /// new session token; null payload = ERROR (no OTP outstanding, or a bad session).
        /// </summary>
        public (object Payload, string NewToken) Validate(string flag, JsonNode body, string headerToken, string headerMobile)
        {
            lock (gate)
            {
                string mobile = Str(body, "MobileNumber");
                string newToken = null;
                string otp = null;
                if (string.IsNullOrEmpty(mobile))
                {
                    mobile = Str(body, "SIMNumber");
                }
                var driver = Driver(mobile);
                bool active = driver != null && driver.IsActive;
                switch (flag)
                {
                    case "TRANSPORT":
                        break;
                    case "OTP":
                        if (active)
                        {
                            otp = Random.Shared.Next(1000, 10000).ToString(Inv);
                            otps[mobile] = (otp, DateTime.Now.AddMinutes(seed.OtpTimerMinutes));
                            Send(new OutboxMessage { Kind = "SMS", Mobile = mobile, Text = string.Format(Inv, seed.OtpSms, otp, seed.AppHash) });
                        }
                        break;
                    case "OTP_MATCHED":
                        if (!otps.TryGetValue(mobile ?? "", out var issued) || issued.Expires < DateTime.Now || !active)
                        {
                            return (null, null);
                        }
                        otps.Remove(mobile);
                        foreach (var old in sessions.Where(s => s.Value == mobile).Select(s => s.Key).ToList())
                        {
                            sessions.Remove(old);
                        }
                        newToken = Guid.NewGuid().ToString("N");
                        sessions[newToken] = mobile;
                        break;
                    case "AUTHENTICATE":
                        mobile = headerToken != null && sessions.TryGetValue(headerToken, out var m) ? m : null;
                        if (mobile == null || (!string.IsNullOrEmpty(headerMobile) && headerMobile != mobile))
                        {
                            return (null, null);
                        }
                        driver = Driver(mobile);
                        active = driver != null && driver.IsActive;
                        break;
                    default:
                        return (null, null);
                }
                var details = MobileDetails(mobile, driver, active, otp);
                var payload = new
                {
                    configDetails = JsonSerializer.Serialize(seed.Config),
                    validateDetails = JsonSerializer.Serialize(new[] { details })
                };
                return (payload, newToken);
            }
        }

        object MobileDetails(string mobile, DriverRecord driver, bool active, string otp)
        {
            var mine = active ? trips.Where(t => t.DriverMobile == mobile).ToList() : new List<TripRecord>();
            var pending = mine.FirstOrDefault(t => t.Status == 3 || t.Status == 11);
            var accepted = mine.Where(t => t.Status == 1).OrderBy(t => t.ShiftTime).FirstOrDefault();
            double Version(string n) => seed.MasterLists.TryGetValue(n, out var l) ? l.Version : 0;
            return new
            {
                MobileNumber = mobile,
                Is_Active_Driver = active,
                PendingTrip = pending?.TripNumber,
                PendingTripDate = pending?.Date.ToString("yyyy-MM-dd", Inv),
                AcceptedTrip = accepted?.TripNumber,
                OTP = otp,
                Timer = otp != null ? seed.OtpTimerMinutes.ToString(Inv) : null,
                RedirectTimer = int.TryParse(ConfigValue("2"), out var redirect) ? redirect : 0,
                Version = seed.AppVersion,
                MinimumVersion = seed.MinimumAppVersion,
                // The app reads the versions (app and master lists) only when this is true.
                Is_Update_Required = true,
                Curr_Date = DateTime.Now.ToString(DateTimeFormat, Inv),
                DriverName = active ? driver.Name : null,
                DriverID = active ? driver.DriverID : 0,
                VehicleID = active ? driver.VehicleID : 0,
                FacilityID = active ? driver.FacilityID : 0,
                CityID = active ? driver.CityID : 0,
                GeoZoneVersion = Version("4"),
                Server_Port_Version = Version("5"),
                Speed_Version = Version("6"),
                GPSFacilitiesVersion = Version("7"),
                DeviationRadiusVersion = Version("8"),
                StartEndRadiusVer = Version("9")
            };
        }
        #endregion

        #region Schedule, details, reasons, profile
        /// <summary>GetRideSchedule: the driver's trips on that date as FullTrips.</summary>
        public object Schedule(string mobile, string date)
        {
            lock (gate)
            {
                var driver = Driver(mobile);
                var rows = new List<object>();
                if (DateTime.TryParseExact(date, "yyyy-MM-dd", Inv, DateTimeStyles.None, out var day))
                {
                    foreach (var t in trips.Where(t => t.DriverMobile == mobile && t.Date == day).OrderBy(StartTime))
                    {
                        var legs = Legs(t);
                        var (source, destination) = Ends(t);
                        rows.Add(new
                        {
                            TripNumber = t.TripNumber,
                            StartTime = Fmt(StartTime(t)),
                            EndTime = Fmt(EndTime(t)),
                            RideStartTime = Fmt(t.RideStart),
                            RideEndTime = Fmt(t.RideEnd),
                            TripDistance = TripDistanceKm(t),
                            TripDuration = TripDurationMinutes(t),
                            Source = source,
                            Destination = destination,
                            AssociatesCount = t.Stops.Count,
                            PickDropType = t.IsPickup ? "PICKUP" : "DROP",
                            Escort = Bool(t.EscortName != null),
                            CurrentStatus = t.Status,
                            Eta = DistanceText(legs.Sum(l => l.Meters)),
                            EtaTime = EndTime(t).ToString("hh:mm tt", Inv),
                            EtaDurationInMinutes = Minutes(legs.Sum(l => l.Seconds)).ToString(Inv),
                            Status = StatusText(t.Status),
                            IsGPSBasedCalculationDone = IsGpsDone(t)
                        });
                    }
                }
                return new
                {
                    TripCollection = rows,
                    DriverID = driver?.DriverID.ToString(Inv) ?? "",
                    TotalRides = rows.Count.ToString(Inv),
                    TripDate = date
                };
            }
        }

        /// <summary>GetRideDetails (also the PanicAlert reply): ResultObject with its four JSON-text sections.</summary>
        public object RideDetails(string tripNumber)
        {
            lock (gate)
            {
                var t = trips.FirstOrDefault(x => x.TripNumber == tripNumber);
                if (t == null)
                {
                    return new { associatedetails = "[]", tripsummary = "[]", DriverAction = "[]", directioninfo = "{}" };
                }
                var driver = Driver(t.DriverMobile);
                var legs = Legs(t);
                var (source, destination) = Ends(t);
                var first = t.Stops[0].Associate;
                var facilityPoint = (t.Facility.Lat, t.Facility.Lng);
                var sourcePoint = t.IsPickup ? (first.Lat, first.Lng) : facilityPoint;
                var destPoint = t.IsPickup ? facilityPoint : (t.Stops[^1].Associate.Lat, t.Stops[^1].Associate.Lng);
                var associates = t.Stops.Select((s, i) => AssociateRow(t, s, i, legs, driver)).ToList();
                var summary = new
                {
                    Source = source,
                    Destination = destination,
                    StartTime = Fmt(StartTime(t)),
                    EndTime = Fmt(EndTime(t)),
                    SealType = t.SealType,
                    IsFacilityStart = !t.IsPickup,
                    StartLat = t.StartLat ?? D(sourcePoint.Item1),
                    StartLong = t.StartLong ?? D(sourcePoint.Item2),
                    DeviationLat = D(destPoint.Item1),
                    DeviationLong = D(destPoint.Item2),
                    SourceLat = sourcePoint.Item1,
                    SourceLng = sourcePoint.Item2,
                    DestinationLat = destPoint.Item1,
                    DestinationLng = destPoint.Item2,
                    AssociatesCount = t.Stops.Count.ToString(Inv),
                    PickDropType = t.IsPickup ? "PICKUP" : "DROP",
                    Status = StatusText(t.Status),
                    Escort = Bool(t.EscortName != null),
                    EscortName = t.EscortName ?? "",
                    EscortMobileNo = t.EscortMobileNo ?? "",
                    TripNumber = t.TripNumber,
                    Gender = first.Gender,
                    IsEligibleForTripEnd = (t.Status == 3 || t.Status == 11) && t.Stops.All(s => s.NoShow != null || s.CheckOut != null),
                    IsEligibleForCancel = (t.Status == 3 || t.Status == 11) && t.Stops.All(s => s.NoShow != null),
                    CurrentStatus = t.Status,
                    IsNoShow = Bool(t.Stops.Any(s => s.NoShow != null)),
                    IsIVR = "false",
                    RideStartTime = Fmt(t.RideStart),
                    RideEndTime = Fmt(t.RideEnd),
                    TripDuration = TripDurationMinutes(t),
                    TripDistance = TripDistanceKm(t),
                    IsGPSBasedCalculationDone = IsGpsDone(t)
                };
                var eta = legs.Select(l => new
                {
                    Distance = DistanceText(l.Meters),
                    DistanceValueInMeters = l.Meters.ToString(Inv),
                    Duration = Minutes(l.Seconds) + " mins",
                    DurationValueInSeconds = l.Seconds.ToString(Inv),
                    StartAddress = l.From,
                    EndAddress = l.To,
                    StartLocation = new { lat = l.FromLat, lng = l.FromLng },
                    EndLocation = new { lat = l.ToLat, lng = l.ToLng },
                    Time = l.Arrival.ToString("hh:mm tt", Inv)
                }).ToList();
                var waypoints = new List<object> { new { lat = legs[0].FromLat, lng = legs[0].FromLng, Speed = 0 } };
                waypoints.AddRange(legs.Select(l => new { lat = l.ToLat, lng = l.ToLng, Speed = 0 }));
                return new
                {
                    associatedetails = JsonSerializer.Serialize(associates),
                    tripsummary = JsonSerializer.Serialize(new[] { summary }),
                    DriverAction = "[]",
                    directioninfo = JsonSerializer.Serialize(new { EtaInfo = eta, WaypointInfo = waypoints, TotalTolls = 0 })
                };
            }
        }

        object AssociateRow(TripRecord t, TripStop s, int i, List<Leg> legs, DriverRecord driver)
        {
            var a = s.Associate;
            var f = t.Facility;
            // Distance and time this associate rides: pickup from the stop to the facility, drop from the facility to the stop.
            var ridden = t.IsPickup ? legs.Skip(i).ToList() : legs.Take(i + 1).ToList();
            var prev = i > 0 ? t.Stops[i - 1] : null;
            return new
            {
                AssociateID = a.AssociateID,
                AssociateName = a.Name,
                AssociateAddress = a.Address,
                Gender = a.Gender,
                VehicleNumber = driver?.VehicleNo ?? "",
                DriverName = driver?.Name ?? "",
                AssociateTime = Fmt(t.IsPickup ? legs[i].Departure : t.ShiftTime),
                ShiftTime = Fmt(t.ShiftTime),
                Sequence = s.Sequence,
                Source = t.IsPickup ? a.Address : f.Name,
                Destination = t.IsPickup ? f.Name : a.Address,
                NodalPoint = a.NodalPoint,
                SourceID = t.IsPickup ? a.AssociateID : f.FacilityID.ToString(Inv),
                DestinationID = t.IsPickup ? f.FacilityID.ToString(Inv) : a.AssociateID,
                SourceLat = D(t.IsPickup ? a.Lat : f.Lat),
                SourceLng = D(t.IsPickup ? a.Lng : f.Lng),
                DestinationLat = D(t.IsPickup ? f.Lat : a.Lat),
                DestinationLng = D(t.IsPickup ? f.Lng : a.Lng),
                TripNumber = t.TripNumber,
                TripID = t.TripNumber,
                Escort = Bool(t.EscortName != null),
                EscortName = t.EscortName ?? "",
                EscortMobileNo = t.EscortMobileNo ?? "",
                Status = s.NoShow != null ? "NoShow" : s.CheckOut != null ? "CheckedOut" : s.CheckIn != null ? "CheckedIn" : "Scheduled",
                CheckInOTP = s.CheckInOTP,
                CheckOutOTP = s.CheckOutOTP,
                CheckInTime = Fmt(s.CheckIn),
                CheckOutTime = Fmt(s.CheckOut),
                NoShowTime = Fmt(s.NoShow),
                IsCheckInOTPValidationDone = s.CheckIn != null,
                IsCheckOutOTPValidationDone = s.CheckOut != null,
                IsNoShow = s.NoShow != null,
                CheckInLat = s.CheckInLat ?? "",
                CheckInLong = s.CheckInLong ?? "",
                CheckOutLat = s.CheckOutLat ?? "",
                CheckOutLong = s.CheckOutLong ?? "",
                NoShowLat = s.NoShowLat ?? "",
                NoShowLong = s.NoShowLong ?? "",
                StartLat = t.StartLat ?? "",
                StartLong = t.StartLong ?? "",
                IsIVR = false,
                TripDuration = Minutes(ridden.Sum(l => l.Seconds)).ToString(Inv),
                TripDistance = (ridden.Sum(l => l.Meters) / 1000.0).ToString("0.0", Inv),
                Type = t.IsPickup ? "Pickup" : "Drop",
                IsNoshowenable = Bool(s.CheckIn == null && s.NoShow == null),
                IsCheckoutdisable = Bool(s.CheckIn == null || s.CheckOut != null),
                NoShowReason = s.NoShowReason ?? "",
                EndRideReason = t.EndReason ?? "",
                SplCondition = "",
                // The associate before this one whose check-in (check-out) is still pending, if any.
                PrevCheckin = prev != null && prev.CheckIn == null && prev.NoShow == null ? prev.Associate.AssociateID : "",
                PrevCheckout = prev != null && prev.CheckIn != null && prev.CheckOut == null ? prev.Associate.AssociateID : ""
            };
        }

        /// <summary>MasterReasons/{n}: reasons 1-3 or master list 4-9 (null = unknown list).</summary>
        public JsonNode MasterReasons(string n)
        {
            lock (gate)
            {
                if (seed.Reasons.TryGetValue(n, out var reasons))
                {
                    return new JsonArray(reasons.Select(r => (JsonNode)r.DeepClone()).ToArray());
                }
                return seed.MasterLists.TryGetValue(n, out var list) ? list.Rows.DeepClone() : null;
            }
        }

        /// <summary>GetDriverProfile/{mobile}: [ProfileDetails], empty for an unknown number.</summary>
        public object Profile(string mobile)
        {
            var d = Driver(mobile);
            if (d == null)
            {
                return Array.Empty<object>();
            }
            return new[]
            {
                new
                {
                    VehicleNo = d.VehicleNo, DriverName = d.Name, DriverID = d.DriverID.ToString(Inv), MobileNo = d.MobileNo,
                    LicenseNo = d.LicenseNo, DriverExperience = d.Experience, BadgeNumber = d.BadgeNumber,
                    DriverLicenseExpiry = d.LicenseExpiry, DriverDOB = d.DOB, VendorName = d.VendorName,
                    DriverBadgeExpiry = d.BadgeExpiry, IsOwner = d.IsOwner
                }
            };
        }
        #endregion

        #region TripAction
        /// <summary>
        /// TripAction: applies one action of the driver to the trip and answers the ResultCodes.cs code:
        /// 0 done, 1 start SLA not reached, 2 another trip in progress, 3 not the right state for it,
        /// 4 aborted/cancelled, 5 no such trip, 6 already done, 7 already rejected, 8 another cab's trip,
        /// 98 bad input (reason, action), 111 drop start outside the facility.
        /// </summary>
        public int TripAction(string mobile, JsonNode a)
        {
            lock (gate)
            {
                var t = trips.FirstOrDefault(x => x.TripNumber == Str(a, "TripNumber"));
                int action = (int)Num(a, "ActionID");
                if (t == null)
                {
                    return 5;
                }
                if (t.DriverMobile != mobile)
                {
                    return t.RejectedBy.Contains(mobile) ? 7 : 8;
                }
                string lat = Str(a, "Latitude"), lng = Str(a, "Longitude");
                var now = DateTime.Now;
                bool running = t.Status == 3 || t.Status == 11;
                if (action == t.Status && action != 0)
                {
                    return 6;
                }
                if (t.Status == 9 || t.Status == 12 || t.Status == 4)
                {
                    return t.Status == 4 ? 6 : 4;
                }
                switch (action)
                {
                    case 1: // accept
                        if (t.Status != 0)
                        {
                            return 6;
                        }
                        t.Status = 1;
                        return 0;
                    case 2: // reject: the trip goes back to the desk
                        if (running)
                        {
                            return 6;
                        }
                        if (!seed.Reasons["3"].Any(r => (string)r["ActionId"] == Str(a, "ReasonID")))
                        {
                            return 98;
                        }
                        t.RejectedBy.Add(mobile);
                        t.DriverMobile = null;
                        t.Status = 0;
                        Console.WriteLine($"[server] trip {t.TripNumber} rejected by {mobile}: {Str(a, "ReasonComments")}");
                        return 0;
                    case 3: // start
                        if (running)
                        {
                            return 6;
                        }
                        if (t.Status != 1)
                        {
                            return 3;
                        }
                        if (trips.Any(x => x != t && x.DriverMobile == mobile && (x.Status == 3 || x.Status == 11)))
                        {
                            return 2;
                        }
                        if (ConfigValue("107") == "true" && (StartTime(t) - now).TotalMinutes > double.Parse(ConfigValue("105"), Inv))
                        {
                            return 1;
                        }
                        if (!t.IsPickup && TryPoint(lat, lng, out var here) && Haversine(here.Lat, here.Lng, t.Facility.Lat, t.Facility.Lng) > StartRadius(t.Facility))
                        {
                            return 111;
                        }
                        t.Status = 3;
                        t.RideStart = now;
                        t.StartLat = lat;
                        t.StartLong = lng;
                        return 0;
                    case 11: // ride back to the facility
                        if (t.Status != 3)
                        {
                            return 3;
                        }
                        t.Status = 11;
                        return 0;
                    case 4: // end
                    case 9: // panic end
                    case 12: // cancel
                        if (!running || (action == 12 && !t.Stops.All(s => s.NoShow != null)))
                        {
                            return 3;
                        }
                        t.Status = action;
                        t.RideEnd = now;
                        t.DistanceTravelled = Str(a, "DistanceTravelled");
                        t.EndReason = Str(a, "ReasonComments");
                        Console.WriteLine($"[server] trip {t.TripNumber} {(action == 4 ? "completed" : action == 9 ? "ended by panic" : "cancelled")}, {t.Gps.Count} GPS points");
                        return 0;
                    default:
                        return 98;
                }
            }
        }

        /// <summary>
        /// The back end's side boards an associate of a running trip (the app only reads it from GetRideDetails):
        /// 5 check-in, 6 no-show, 7 check-out, where the trip's last GPS point puts the cab. Answers the TripAction
        /// codes: 0 done, 3 trip not running or check-out before check-in, 5 no such trip, 6 already done, 98 no such
        /// associate on the trip or action.
        /// </summary>
        public int BoardingAction(string tripNumber, string associateId, int action)
        {
            lock (gate)
            {
                var t = trips.FirstOrDefault(x => x.TripNumber == tripNumber);
                if (t == null)
                {
                    return 5;
                }
                var s = t.Stops.FirstOrDefault(x => x.Associate.AssociateID == associateId);
                if (s == null || action < 5 || action > 7)
                {
                    return 98;
                }
                if (t.Status != 3 && t.Status != 11)
                {
                    return 3;
                }
                var now = DateTime.Now;
                var at = t.Gps.LastOrDefault();
                string lat = at == null ? null : D(at.Lat), lng = at == null ? null : D(at.Lng);
                switch (action)
                {
                    case 5:
                        if (s.CheckIn != null || s.NoShow != null)
                        {
                            return 6;
                        }
                        (s.CheckIn, s.CheckInLat, s.CheckInLong) = (now, lat, lng);
                        break;
                    case 6:
                        if (s.CheckIn != null || s.NoShow != null)
                        {
                            return 6;
                        }
                        (s.NoShow, s.NoShowLat, s.NoShowLong) = (now, lat, lng);
                        break;
                    default:
                        if (s.CheckOut != null)
                        {
                            return 6;
                        }
                        if (s.CheckIn == null)
                        {
                            return 3;
                        }
                        (s.CheckOut, s.CheckOutLat, s.CheckOutLong) = (now, lat, lng);
                        break;
                }
                Console.WriteLine($"[server] trip {t.TripNumber}: {s.Associate.Name} ({associateId}) {(action == 5 ? "checked in" : action == 6 ? "marked no-show" : "checked out")}");
                return 0;
            }
        }
        #endregion

        #region Pushes from the app and GPS distance
        /// <summary>Keeps one decoded push; GPS points (PushGPSData, PanicAlert) go to their trip.</summary>
        public void Store(string operation, string mobile, string json)
        {
            lock (gate)
            {
                received.Add(new ReceivedPush { Operation = operation, Mobile = mobile, Json = json, Time = DateTime.Now });
                Console.WriteLine($"[server] {operation} from {mobile ?? "-"}: {(json.Length > 200 ? json.Substring(0, 200) + "..." : json)}");
                if (operation == "PushGPSData")
                {
                    var running = trips.FirstOrDefault(t => t.DriverMobile == mobile && (t.Status == 3 || t.Status == 11));
                    foreach (var item in JsonNode.Parse(json) as JsonArray ?? new JsonArray())
                    {
                        var trip = trips.FirstOrDefault(t => t.TripNumber == Field(item, "trip")) ?? running;
                        if (trip != null && TryPoint(Field(item, "lat"), Field(item, "lon") ?? Field(item, "lng"), out var p))
                        {
                            long.TryParse(Field(item, "time"), NumberStyles.Integer, Inv, out var time);
                            trip.Gps.Add(new GpsPoint { Lat = p.Lat, Lng = p.Lng, Time = time });
                        }
                    }
                }
                else if (operation == "pushinstancetoken")
                {
                    var body = JsonNode.Parse(json);
                    var driver = Driver(Str(body, "mobilenumber"));
                    if (driver != null)
                    {
                        driver.PushToken = Str(body, "token");
                    }
                }
            }
        }

        /// <summary>GetGPSBasedDistance: kilometres ("12.34") over the GPS points pushed for the trip, or 114 (running, too few points) / 115 (not run, none).</summary>
        public string GpsDistance(JsonNode body)
        {
            lock (gate)
            {
                var t = trips.FirstOrDefault(x => x.TripNumber == Str(body, "TripNumber"));
                if (t == null || t.Status < 3)
                {
                    return "115";
                }
                if (t.Gps.Count < 2)
                {
                    return t.Status == 3 || t.Status == 11 ? "114" : "115";
                }
                return (GpsMeters(t) / 1000).ToString("0.00", Inv);
            }
        }
        #endregion

        #region Helpers
        DriverRecord Driver(string mobile) => seed.Drivers.FirstOrDefault(d => d.MobileNo == mobile);

        string ConfigValue(string key) => seed.Config.FirstOrDefault(c => c.Key == key)?.Value;

        /// <summary>Whether GET replies are gzipped (config key 16 Is_GZIP_Required).</summary>
        public bool GzipReplies => ConfigValue("16") == "true";

        double StartRadius(FacilityRecord f)
        {
            var row = seed.MasterLists.TryGetValue("9", out var l) ? l.Rows.FirstOrDefault(r => (int)r["FacilityID"] == f.FacilityID) : null;
            return row != null ? (double)row["StartRadiusinMtrs"] : double.Parse(ConfigValue("116"), Inv);
        }

        void Send(OutboxMessage message)
        {
            message.Time = DateTime.Now;
            outbox.Add(message);
            Console.WriteLine(message.Kind == "SMS"
                ? $"[server] SMS to {message.Mobile}: {message.Text}"
                : $"[server] PUSH to {message.Mobile} (token {message.Token}): {JsonSerializer.Serialize(message.Data)}");
        }

        TripRecord BuildTrip(SeedTrip s, DateTime now)
        {
            var day = now.Date.AddDays(s.DayOffset);
            DateTime shift;
            if (s.ShiftTime.StartsWith("+") || s.ShiftTime.StartsWith("-"))
            {
                var at = now.AddMinutes(int.Parse(s.ShiftTime, Inv));
                shift = at < day ? day : at >= day.AddDays(1) ? day.AddDays(1).AddMinutes(-1) : at;
                shift = shift.AddSeconds(-shift.Second).AddMilliseconds(-shift.Millisecond);
            }
            else
            {
                shift = day + TimeSpan.ParseExact(s.ShiftTime, "hh\\:mm", Inv);
            }
            var t = new TripRecord
            {
                TripNumber = s.TripNumber,
                DriverMobile = s.Driver,
                Date = day,
                ShiftTime = shift,
                IsPickup = string.Equals(s.Type, "PICKUP", StringComparison.OrdinalIgnoreCase),
                Facility = seed.Facilities.First(f => f.FacilityID == s.FacilityID),
                SealType = s.SealType,
                EscortName = s.EscortName,
                EscortMobileNo = s.EscortMobileNo,
                Status = s.Status
            };
            int seq = 1;
            foreach (var id in s.Associates)
            {
                t.Stops.Add(new TripStop
                {
                    Associate = seed.Associates.First(a => a.AssociateID == id),
                    Sequence = seq++,
                    CheckInOTP = Random.Shared.Next(1000, 10000).ToString(Inv),
                    CheckOutOTP = Random.Shared.Next(1000, 10000).ToString(Inv)
                });
            }
            if (t.Status == 4)
            {
                // A trip seeded as completed ran on its schedule with everyone boarded.
                var legs = Legs(t);
                t.RideStart = StartTime(t);
                t.RideEnd = EndTime(t);
                for (int i = 0; i < t.Stops.Count; i++)
                {
                    var st = t.Stops[i];
                    st.CheckIn = t.IsPickup ? legs[i].Departure : t.RideStart;
                    st.CheckOut = t.IsPickup ? t.RideEnd : legs[i].Arrival;
                }
            }
            return t;
        }

        sealed class Leg
        {
            public string From, To;
            public double FromLat, FromLng, ToLat, ToLng;
            public int Meters, Seconds;
            public DateTime Departure, Arrival;
        }

        /// <summary>
        /// Route legs: pickup P1→P2…PN→facility (timed back from the shift time), drop facility→D1…DN
        /// (timed on from it). Haversine distance, duration at the seed's speed.
        /// </summary>
        List<Leg> Legs(TripRecord t)
        {
            var f = t.Facility;
            var points = t.Stops.Select(s => (Name: s.Associate.Address, s.Associate.Lat, s.Associate.Lng)).ToList();
            if (t.IsPickup)
            {
                points.Add((f.Name, f.Lat, f.Lng));
            }
            else
            {
                points.Insert(0, (f.Name, f.Lat, f.Lng));
            }
            var legs = new List<Leg>();
            for (int i = 0; i + 1 < points.Count; i++)
            {
                var (a, b) = (points[i], points[i + 1]);
                int meters = (int)Math.Round(Haversine(a.Lat, a.Lng, b.Lat, b.Lng));
                legs.Add(new Leg
                {
                    From = a.Name, To = b.Name, FromLat = a.Lat, FromLng = a.Lng, ToLat = b.Lat, ToLng = b.Lng,
                    Meters = meters, Seconds = (int)Math.Round(meters / (seed.SpeedKmph / 3.6))
                });
            }
            var clock = t.IsPickup ? t.ShiftTime.AddSeconds(-legs.Sum(l => l.Seconds)) : t.ShiftTime;
            foreach (var l in legs)
            {
                l.Departure = clock;
                clock = clock.AddSeconds(l.Seconds);
                l.Arrival = clock;
            }
            return legs;
        }

        DateTime StartTime(TripRecord t) => Legs(t)[0].Departure;

        DateTime EndTime(TripRecord t) => Legs(t)[^1].Arrival;

        (string Source, string Destination) Ends(TripRecord t) =>
            t.IsPickup ? (t.Stops[0].Associate.Address, t.Facility.Name) : (t.Facility.Name, t.Stops[^1].Associate.Address);

        bool IsGpsDone(TripRecord t) => t.RideEnd != null && t.Gps.Count >= 2;

        double GpsMeters(TripRecord t)
        {
            var p = t.Gps.OrderBy(g => g.Time).ToList();
            return p.Zip(p.Skip(1), (a, b) => Haversine(a.Lat, a.Lng, b.Lat, b.Lng)).Sum();
        }

        /// <summary>Whole kilometres of a finished trip: from its GPS points, else its route.</summary>
        string TripDistanceKm(TripRecord t)
        {
            if (t.RideEnd == null)
            {
                return null;
            }
            double meters = IsGpsDone(t) ? GpsMeters(t) : Legs(t).Sum(l => l.Meters);
            return Math.Round(meters / 1000).ToString(Inv);
        }

        static string TripDurationMinutes(TripRecord t) =>
            t.RideStart != null && t.RideEnd != null ? ((int)Math.Round((t.RideEnd.Value - t.RideStart.Value).TotalMinutes)).ToString(Inv) : null;

        static string StatusText(int status) => status switch
        {
            1 => "Accepted",
            3 or 11 => "In Progress",
            4 => "Completed",
            9 => "Aborted",
            12 => "Cancelled",
            _ => "Scheduled"
        };

        public static double Haversine(double lat1, double lng1, double lat2, double lng2)
        {
            double R = 6371000, dLat = (lat2 - lat1) * Math.PI / 180, dLng = (lng2 - lng1) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * R * Math.Asin(Math.Sqrt(h));
        }

        /// <summary>Parses a coordinate pair the app sent as text (device culture: "," may be the decimal point); (0,0) is no fix.</summary>
        static bool TryPoint(string lat, string lng, out (double Lat, double Lng) point)
        {
            point = default;
            if (lat == null || lng == null
                || !double.TryParse(lat.Replace(',', '.'), NumberStyles.Float, Inv, out var la)
                || !double.TryParse(lng.Replace(',', '.'), NumberStyles.Float, Inv, out var lo)
                || (la == 0 && lo == 0))
            {
                return false;
            }
            point = (la, lo);
            return true;
        }

        static int Minutes(int seconds) => (int)Math.Ceiling(seconds / 60.0);

        static string DistanceText(int meters) => meters >= 1000 ? (meters / 1000.0).ToString("0.0", Inv) + " km" : meters + " m";

        static string Fmt(DateTime? time) => time?.ToString(DateTimeFormat, Inv);

        static string D(double value) => value.ToString(Inv);

        static string Bool(bool value) => value ? "true" : "false";

        /// <summary>A property as text (string or number), or null.</summary>
        static string Str(JsonNode node, string name)
        {
            var v = node?[name];
            return v == null ? null : v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }

        static double Num(JsonNode node, string name) =>
            double.TryParse(Str(node, name), NumberStyles.Float, Inv, out var v) ? v : -1;

        /// <summary>The first property whose name contains the word (GPS entries have no fixed field names).</summary>
        static string Field(JsonNode item, string word)
        {
            var p = (item as JsonObject)?.FirstOrDefault(kv => kv.Key.Contains(word, StringComparison.OrdinalIgnoreCase));
            return p?.Value == null ? null : Str(item, p.Value.Key);
        }
        #endregion
    }
}
