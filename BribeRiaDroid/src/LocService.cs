using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Common;
using Android.Locations;
using Android.Support.V4.Content;
using BribeRia.ConfigurationClass;
using BribeRia.Droid;
using BribeRia.EntityModel;
using BribeRia.HelperClasses;
using BribeRia.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(LocService))]
namespace BribeRia.Droid
{
    /// <summary>
    /// ILocService on Android. Location updates come from the fused provider when Play Services is
    /// there (LocServiceFused), else from the platform provider (LocServiceMixed); both hand every fix
    /// back here for its speed and time, the GPS queue (while a trip is in progress) and the
    /// geofence/over-speed queue. StartTimers runs the senders of those queues.
    /// </summary>
    public class LocService : Java.Lang.Object, ILocService
    {
        #region Variables
        private static LocService instance = null;
        public static Location currentLocation;
        public static bool Is_In_Progress;

        private string mobNo = string.Empty;
        private string tripID = string.Empty;
        private bool isTripAccepted;
        private bool isStarted;
        private int deviatedSignals;

        private readonly HashSet<string> timersStarted = new HashSet<string>();
        private readonly ConcurrentQueue<GPSEntries> gpsQueue = new ConcurrentQueue<GPSEntries>();
        private readonly ConcurrentQueue<GPSEntries> missedQueue = new ConcurrentQueue<GPSEntries>();
        private readonly ConcurrentQueue<Location> geofenceQueue = new ConcurrentQueue<Location>();
        private readonly HashSet<string> zonesInside = new HashSet<string>();
        private static readonly HttpHelper helper = new HttpHelper();
        #endregion

        #region Properties
        public static LocService Instance
        {
            get
            {
                if (instance == null)
                {
                    // The one the pages reach through DependencyService: its queues are the ones the timers send.
                    instance = DependencyService.Get<ILocService>() as LocService ?? new LocService();
                }
                return instance;
            }
        }
        #endregion

        #region ILocService
        public Location GetCurrentLocation()
        {
            return currentLocation;
        }

        /// <summary>
        /// A trip number means the trip is in progress and its fixes are queued. With
        /// isCheckAndStart, updates already running are kept; otherwise they are restarted.
        /// </summary>
        public bool StartLocationUpdates(string mobno, string tripID, bool isTripAccepted, bool isCheckAndStart)
        {
            try
            {
                if (string.IsNullOrEmpty(tripID) && isCheckAndStart && Is_In_Progress
                    && DependencyServicesHelper.GetFieldInMemory(Constants.is_In_Progress) != Constants.String_Value_False)
                {
                    // A check from a job that knows no trip (the master-list refresh): the trip in
                    // progress stays tracked until it ends (IS_IN_PROGRESS false) or is stopped.
                    tripID = this.tripID;
                }
                if (!string.IsNullOrEmpty(tripID) && tripID != this.tripID)
                {
                    // A new trip: its route and its deviation state start afresh.
                    deviatedSignals = 0;
                    DependencyServicesHelper.SetFieldInMemory(Constants.TripWayPoints, string.Empty);
                    DependencyServicesHelper.SetFieldInMemory(Constants.LastDeviationTriggerTime, string.Empty);
                }
                this.mobNo = mobno;
                this.tripID = tripID;
                this.isTripAccepted = isTripAccepted;
                Is_In_Progress = !string.IsNullOrEmpty(tripID);
                // The settings are known once the driver is signed in: the timers they enable start now.
                StartTimers();

                if (isCheckAndStart && isStarted)
                {
                    return true;
                }
                StopUpdates();
                isStarted = IsPlayServicesAvailable() ? LocServiceFused.Instance.StartFusedUpdates() : LocServiceMixed.Instance.StartMixedUpdates();
                return isStarted;
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
                return false;
            }
        }

        /// <summary>
        /// The trip is no longer tracked. isStop stops the updates; isCheckAndStop stops them only
        /// when they are running.
        /// </summary>
        public void StopLocationUpdates(bool isStop, bool isTripAccepted, bool isCheckAndStop)
        {
            try
            {
                this.isTripAccepted = isTripAccepted;
                this.tripID = string.Empty;
                Is_In_Progress = false;
                if (isStop || (isCheckAndStop && isStarted))
                {
                    StopUpdates();
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
        }

        public double CalculateDistance(Location p1, Location p2)
        {
            return p1.DistanceTo(p2);
        }

        /// <summary>
        /// Starts the timers (seconds from the settings) that send what the queues hold: GPS fixes
        /// via the API, missed signals, geofence entries and exits, over-speed events. Each starts
        /// once, when its setting is known (after sign-in); until then it stays off.
        /// </summary>
        public void StartTimers()
        {
            StartTimer("GPS", ConfigurationHelper.GPSPushTimerviaAPI, PushGPSQueue);
            StartTimer("Missed", ConfigurationHelper.Missed_Signals_Timer, PushMissedSignals);
            StartTimer("Dequeue", ConfigurationHelper.Geofence_Dequeue_Timer, DequeueGeofenceQueue);
            StartTimer("Geofence", ConfigurationHelper.Geofence_Pusher_Timer, () => GeofenceIntentReceiver.Instance.PushToServer("PushGeofenceData", ConfigurationHelper.geofencepushcount, CommonUtility.SetGeofencePostObject));
            StartTimer("OverSpeed", ConfigurationHelper.OverSpeed_Pusher_Timer, () => OverSpeedIntentReceiver.Instance.PushToServer("PushOverSpeedData", ConfigurationHelper.OverSpeedPushCount, CommonUtility.SetOverSpeedPostObject));
        }

        /// <summary>
        /// Clears the stored fix and restarts the updates, so the next fix is a fresh one.
        /// </summary>
        public bool ResetAGPS()
        {
            currentLocation = null;
            StopUpdates();
            return StartLocationUpdates(string.IsNullOrEmpty(mobNo) ? GetMobileDetails.ReadTempField("MobileNo") : mobNo, tripID, isTripAccepted, false);
        }
        #endregion

        #region Used by LocServiceFused, LocServiceMixed, GPSReceiver
        public bool IsPlayServicesAvailable()
        {
            var activity = Forms.Context as MainActivity;
            if (activity != null)
            {
                return activity.IsPlayServicesAvailable();
            }
            return GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Android.App.Application.Context) == ConnectionResult.Success;
        }

        /// <summary>
        /// Speed in m/s from the distance and time since the previous fix (NaN without one, or when
        /// no time passed). With IsGoogleSpeedEnabled the provider's own speed is kept. With
        /// IsSpeedSubtractEnabled, the speed of a fix whose accuracy is worse than acc1/2/3 metres is
        /// lowered by subtractSpeed1/2/3 km/h. A speed above MaxSpeedAllowedinkms is a jump, not a
        /// speed: NaN.
        /// </summary>
        public float GenerateSpeed(Location previous, Location current)
        {
            if (current == null)
            {
                return float.NaN;
            }
            if (ConfigurationHelper.IsGoogleSpeedEnabled)
            {
                return current.Speed;
            }
            if (previous == null)
            {
                return float.NaN;
            }
            double seconds = (GenerateTime(current) - previous.Time) / 1000d;
            if (seconds <= 0)
            {
                return float.NaN;
            }
            double kmph = previous.DistanceTo(current) / seconds * 3.6;
            if (ConfigurationHelper.IsSpeedSubtractEnabled)
            {
                if (ConfigurationHelper.speed_accuracy3 > 0 && current.Accuracy > ConfigurationHelper.speed_accuracy3)
                    kmph -= ConfigurationHelper.speed_subtract3;
                else if (ConfigurationHelper.speed_accuracy2 > 0 && current.Accuracy > ConfigurationHelper.speed_accuracy2)
                    kmph -= ConfigurationHelper.speed_subtract2;
                else if (ConfigurationHelper.speed_accuracy1 > 0 && current.Accuracy > ConfigurationHelper.speed_accuracy1)
                    kmph -= ConfigurationHelper.speed_subtract1;
                kmph = Math.Max(0, kmph);
            }
            if (ConfigurationHelper.max_speed_range > 0 && kmph > ConfigurationHelper.max_speed_range)
            {
                return float.NaN;
            }
            return (float)(kmph / 3.6);
        }

        /// <summary>
        /// The fix's time in UTC milliseconds; the device clock when IsDeviceTimeEnabled or when
        /// the fix carries none.
        /// </summary>
        public long GenerateTime(Location location)
        {
            if (ConfigurationHelper.IsDeviceTimeEnabled || location == null || location.Time <= 0)
            {
                return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            }
            return location.Time;
        }

        public void PushToQueue(Location location)
        {
            gpsQueue.Enqueue(new GPSEntries
            {
                TripNumber = tripID,
                MobileNumber = mobNo,
                Latitude = location.Latitude,
                Longitude = location.Longitude,
                Accuracy = location.Accuracy,
                Speed = location.Speed * 3.6,
                LastupdatedTimeinUTC = location.Time,
                bit_IsActive = 1,
                VehicleID = ConfigurationHelper.Driver_VehicleID
            });
        }

        public void PushToGeofenceQueue(Location location)
        {
            geofenceQueue.Enqueue(location);
        }
        #endregion

        #region Private member functions
        private void StopUpdates()
        {
            LocServiceFused.Instance.StopFusedUpdates();
            LocServiceMixed.Instance.StopMixedUpdates();
            isStarted = false;
        }

        private void StartTimer(string name, int seconds, Action action)
        {
            lock (timersStarted)
            {
                if (seconds <= 0 || !timersStarted.Add(name))
                {
                    return;
                }
            }
            int running = 0;
            Device.StartTimer(TimeSpan.FromSeconds(seconds), () =>
            {
                // A sender still running from its last tick skips this one. The timers tick
                // together, so each waits its turn for HttpHelper, which takes calls one at a time.
                if (System.Threading.Interlocked.CompareExchange(ref running, 1, 0) == 0)
                {
                    Task.Run(() =>
                    {
                        try { action(); }
                        finally { running = 0; }
                    });
                }
                return true;
            });
        }

        /// <summary>
        /// Sends up to GPSViaAPI_PushCount queued fixes in one PushGPSData post; a batch that fails
        /// becomes missed signals when AllowMissedSignalsViaAPI keeps them.
        /// </summary>
        private void PushGPSQueue()
        {
            if (ConfigurationHelper.IsGPSPusherViaAPIEnabled)
            {
                PushBatch(gpsQueue, ConfigurationHelper.GPSPushCountViaAPI, ConfigurationHelper.AllowMissedSignalsViaAPI ? missedQueue : null);
            }
        }

        /// <summary>
        /// Re-sends the missed signals, GPSMissed_Push_Count at a time; what fails again stays missed.
        /// </summary>
        private void PushMissedSignals()
        {
            PushBatch(missedQueue, ConfigurationHelper.GPSMissed_Push_Count, missedQueue);
        }

        /// <summary>
        /// One PushGPSData post of up to count entries of the queue; on failure they go to
        /// keepFailed (when given). False when the post failed.
        /// </summary>
        private bool PushBatch(ConcurrentQueue<GPSEntries> queue, int count, ConcurrentQueue<GPSEntries> keepFailed)
        {
            try
            {
                var batch = new List<GPSEntries>();
                count = count > 0 ? count : int.MaxValue;
                while (batch.Count < count && queue.TryDequeue(out GPSEntries entry))
                {
                    batch.Add(entry);
                }
                if (batch.Count == 0)
                {
                    return true;
                }
                string content;
                if (helper.PostJsonFromService("/988-SP1/restservices/rest/PushGPSData", CommonUtility.SetGPSViaAPIPostObject(batch), string.Empty, out content))
                {
                    return true;
                }
                if (keepFailed != null)
                {
                    foreach (var entry in batch)
                    {
                        keepFailed.Enqueue(entry);
                    }
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
            return false;
        }

        /// <summary>
        /// Each queued fix is checked against the geofence zones (entry when it comes within the
        /// zone radius, exit when it leaves) and against the speed limits; what it finds goes to the
        /// geofence and over-speed receivers by local broadcast.
        /// </summary>
        private void DequeueGeofenceQueue()
        {
            try
            {
                while (geofenceQueue.TryDequeue(out Location location))
                {
                    if (ConfigurationHelper.Is_Geofence_Enabled && App.Database.GetGeofenceZonesCountfromObj() > 0)
                    {
                        double radius = CommonUtility.GetDistanceRadius() * 1000;
                        foreach (var zone in App.Database.GetAllGeofenceItemsfromObj())
                        {
                            var zoneLocation = new Location(string.Empty) { Latitude = zone.Latitude, Longitude = zone.Longitude };
                            bool inside = location.DistanceTo(zoneLocation) <= radius;
                            if (inside == zonesInside.Contains(zone.GeofenceName))
                            {
                                continue;
                            }
                            if (inside) zonesInside.Add(zone.GeofenceName); else zonesInside.Remove(zone.GeofenceName);
                            var entry = CommonUtility.setAndGetFacilityIDAndDistanceBetween(new GeofenceEntries
                            {
                                FacilityName = zone.GeofenceName,
                                TripNumber = tripID,
                                MobileNumber = mobNo,
                                GeofenceType = inside ? Constants.Zone_Entry : Constants.Zone_Exit,
                                Latitude = location.Latitude,
                                Longitude = location.Longitude,
                                Accuracy = location.Accuracy,
                                LastupdatedTimeinUTC = location.Time,
                                bit_IsActive = 1,
                                VehicleID = ConfigurationHelper.Driver_VehicleID
                            });
                            if (entry != null)
                            {
                                GeofenceIntentReceiver.Send(entry);
                            }
                        }
                    }

                    CheckDeviation(location);

                    if (ConfigurationHelper.IsOverSpeedEnabled && Is_In_Progress)
                    {
                        decimal kmph = (decimal)(location.Speed * 3.6);
                        int speedType = 0;
                        for (int type = Constants.speed_Type_Critical; type >= Constants.speed_Type_Info && speedType == 0; type--)
                        {
                            decimal limit = CommonUtility.GetSpeedInfoForType(type);
                            if (limit > 0 && kmph >= limit)
                            {
                                speedType = type;
                            }
                        }
                        if (speedType > 0)
                        {
                            OverSpeedIntentReceiver.Send(new OverSpeedEntries
                            {
                                FacilityID = ConfigurationHelper.Driver_FacilityID,
                                TripNumber = tripID,
                                MobileNumber = mobNo,
                                SpeedType = speedType,
                                Latitude = location.Latitude,
                                Longitude = location.Longitude,
                                Accuracy = location.Accuracy,
                                Speed = (double)kmph,
                                LastupdatedTimeinUTC = location.Time,
                                bit_IsActive = 1,
                                VehicleID = ConfigurationHelper.Driver_VehicleID
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
        }

        /// <summary>
        /// Route deviation while a trip is in progress (IsDeviationPanicEnabled): a fix within
        /// DeviationPanicAccuracy metres and no older than DeviationPanicTimer seconds counts when it
        /// lies more than DeviationPanicKMS from every point of the trip's route; after
        /// DeviationSignalsCount such fixes in a row a deviation panic is raised (PanicAlert), at
        /// most once in DeviationTriggerInMinutes. A fix on the route starts the count again.
        /// </summary>
        private void CheckDeviation(Location location)
        {
            if (!ConfigurationHelper.Is_DeviationPanic_Enabled || !Is_In_Progress || location.Accuracy > ConfigurationHelper.DeviationPanic_Accuracy)
            {
                return;
            }
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!CommonUtility.isDeviationSignalsProper(now, DateTimeOffset.FromUnixTimeMilliseconds(location.Time).LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss"), ConfigurationHelper.DeviationPanic_Timer))
            {
                return;
            }
            var route = GetTripWayPoints();
            if (route == null || route.Count == 0)
            {
                return;
            }
            double nearest = route.Min(p => location.DistanceTo(new Location(string.Empty) { Latitude = p.Lat, Longitude = p.Lng }));
            if (nearest <= ConfigurationHelper.DeviationPanic_KMS * 1000d)
            {
                deviatedSignals = 0;
                return;
            }
            if (++deviatedSignals < ConfigurationHelper.DeviationSignalsCount
                || CommonUtility.CompareDeviationTime(DependencyServicesHelper.GetFieldInMemory(Constants.LastDeviationTriggerTime), now, ConfigurationHelper.DeviationTriggerInMinutes))
            {
                return;
            }
            string content;
            var panic = CommonUtility.SetPanicPostObject(tripID, Convert.ToString(location.Latitude), Convert.ToString(location.Longitude), Convert.ToString(location.Speed),
                Convert.ToString(Math.Round(DependencyServicesHelper.GetDistanceTraveledInMetres())), Constants.DeviationPanic, ConfigurationHelper.PanicReason);
            if (helper.PostJsonFromService("/988-SP1/restservices/rest/PanicAlert", panic, string.Empty, out content))
            {
                deviatedSignals = 0;
                DependencyServicesHelper.SetFieldInMemory(Constants.LastDeviationTriggerTime, now);
            }
        }

        /// <summary>
        /// The route of the trip in progress: kept in memory (TRIP_WAY_POINTS), else read from its
        /// details (GetRideDetails) and kept.
        /// </summary>
        private Collection<ModelClasses.Location> GetTripWayPoints()
        {
            var route = DependencyServicesHelper.GetArrayInMemory(Constants.TripWayPoints);
            string json;
            if ((route == null || route.Count == 0) && helper.GetJsonFromService("/988-SP1/restservices/rest/GetRideDetails/" + tripID, out json))
            {
                route = helper.GetTripDataFromService(json)?.Waypoints;
                if (route != null && route.Count > 0)
                {
                    DependencyServicesHelper.SetArrayInMemory(Constants.TripWayPoints, route);
                }
            }
            return route;
        }
        #endregion
    }
}
