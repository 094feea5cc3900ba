using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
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
        private bool isTimersStarted;

        private readonly ConcurrentQueue<GPSEntries> gpsQueue = new ConcurrentQueue<GPSEntries>();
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
                    instance = new LocService();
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
                this.mobNo = mobno;
                this.tripID = tripID;
                this.isTripAccepted = isTripAccepted;
                Is_In_Progress = !string.IsNullOrEmpty(tripID);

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
        /// Starts, once, the timers that send what the queues hold: GPS fixes via the API, geofence
        /// entries and exits, over-speed events.
        /// </summary>
        public void StartTimers()
        {
            if (isTimersStarted)
            {
                return;
            }
            isTimersStarted = true;
            StartTimer(ConfigurationHelper.GPSPushTimerviaAPI, PushGPSQueue);
            StartTimer(ConfigurationHelper.Geofence_Dequeue_Timer, DequeueGeofenceQueue);
            StartTimer(ConfigurationHelper.Geofence_Pusher_Timer, () => GeofenceIntentReceiver.Instance.PushToServer(mobNo));
            StartTimer(ConfigurationHelper.OverSpeed_Pusher_Timer, () => OverSpeedIntentReceiver.Instance.PushToServer());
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

        private static void StartTimer(int milliseconds, Action action)
        {
            if (milliseconds <= 0)
            {
                return;
            }
            Device.StartTimer(TimeSpan.FromMilliseconds(milliseconds), () =>
            {
                Task.Run(action);
                return true;
            });
        }

        /// <summary>
        /// Sends up to GPSViaAPI_PushCount queued fixes in one PushGPSData post; on failure they go
        /// back to the queue when AllowMissedSignalsViaAPI keeps missed signals.
        /// </summary>
        private void PushGPSQueue()
        {
            try
            {
                if (!ConfigurationHelper.IsGPSPusherViaAPIEnabled || gpsQueue.IsEmpty)
                {
                    return;
                }
                var batch = new List<GPSEntries>();
                int count = ConfigurationHelper.GPSPushCountViaAPI > 0 ? ConfigurationHelper.GPSPushCountViaAPI : int.MaxValue;
                while (batch.Count < count && gpsQueue.TryDequeue(out GPSEntries entry))
                {
                    batch.Add(entry);
                }
                string content;
                if (!helper.PostJsonFromService("/988-SP1/restservices/rest/PushGPSData", CommonUtility.SetGPSViaAPIPostObject(batch), string.Empty, out content)
                    && ConfigurationHelper.AllowMissedSignalsViaAPI)
                {
                    foreach (var entry in batch)
                    {
                        gpsQueue.Enqueue(entry);
                    }
                }
            }
            catch (Exception ex)
            {
                Task.Run(() => { helper.ExceptionLogService(ex); });
            }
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

                    if (ConfigurationHelper.IsOverSpeedEnabled && Is_In_Progress)
                    {
                        decimal kmph = (decimal)(location.Speed * 3.6);
                        int speedType = 0;
                        for (int type = 3; type >= 1 && speedType == 0; type--)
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
        #endregion
    }
}
