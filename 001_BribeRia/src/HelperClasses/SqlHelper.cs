using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BribeRia.ConfigurationClass;
using BribeRia.EntityModel;
using SQLite;

namespace BribeRia.HelperClasses
{
    /// <summary>
    /// The app's master lists (geofence zones, server ports, speed limits, GPS facilities,
    /// deviation radius, start/end radius) in a SQLite file in the app's data folder. Each Save
    /// stores the whole list; the caller keeps the list's version only when the saved count equals
    /// the count fetched.
    /// </summary>
    public class SqlHelper
    {
        static readonly object locker = new object();
        readonly SQLiteConnection database;

        /// <summary>
        /// In-memory copy of the geofence zones, read by the location service on every fix.
        /// </summary>
        List<GeoFenceZoneList> geofenceZones = new List<GeoFenceZoneList>();

        public SqlHelper()
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            database = new SQLiteConnection(Path.Combine(folderPath, "BribeRia.db3"));
            database.CreateTable<GeoFenceZoneList>();
            database.CreateTable<ServerPortList>();
            database.CreateTable<SpeedList>();
            database.CreateTable<GPSFacilitiesForBatch>();
            database.CreateTable<DeviationRadiusFacilities>();
            database.CreateTable<StartEndRangeFacilitiesList>();
        }

        #region Start
        /// <summary>
        /// Loads the in-memory copies from the stored lists, and the speed limits of the
        /// driver's facility.
        /// </summary>
        public void SetdatafromSQLLite()
        {
            try
            {
                lock (locker)
                {
                    geofenceZones = database.Table<GeoFenceZoneList>().ToList();
                }
                GetAllSpeedItems();
            }
            catch (Exception ex)
            {
                Task.Run(() => new HttpHelper().ExceptionLogService(ex));
            }
        }
        #endregion

        #region Start and end radius (list 9)
        public void DeleteStartEndRangeFacilitiesData()
        {
            lock (locker)
            {
                database.DeleteAll<StartEndRangeFacilitiesList>();
            }
        }

        public void SaveStartEndRangeFacilitiesItem(Collection<StartEndRangeFacilitiesList> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        public int GetStrEndRangeFacilitiesCount()
        {
            lock (locker)
            {
                return database.Table<StartEndRangeFacilitiesList>().Count();
            }
        }

        /// <summary>
        /// Start radius in metres of the driver's facility; 0 when none is stored.
        /// </summary>
        public double GetRangeforStart()
        {
            var facility = GetStartEndRangeOfDriverFacility();
            return facility == null ? 0 : facility.StartRadiusinMtrs;
        }

        /// <summary>
        /// End radius in metres of the driver's facility; 0 when none is stored.
        /// </summary>
        public double GetRangeforEnd()
        {
            var facility = GetStartEndRangeOfDriverFacility();
            return facility == null ? 0 : facility.EndRadiusinMtrs;
        }

        StartEndRangeFacilitiesList GetStartEndRangeOfDriverFacility()
        {
            int facilityID = ConfigurationHelper.Driver_FacilityID;
            lock (locker)
            {
                return database.Table<StartEndRangeFacilitiesList>().Where(x => x.FacilityID == facilityID).FirstOrDefault();
            }
        }
        #endregion

        #region GPS facilities (list 7)
        public void DeleteGPSFacilitiesData()
        {
            lock (locker)
            {
                database.DeleteAll<GPSFacilitiesForBatch>();
            }
        }

        public void SaveGPSFacilitiesItem(Collection<GPSFacilitiesForBatch> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        public int GetGPSFacilitiesCount()
        {
            lock (locker)
            {
                return database.Table<GPSFacilitiesForBatch>().Count();
            }
        }
        #endregion

        #region Deviation radius (list 8)
        public void DeleteDeviationRadiusData()
        {
            lock (locker)
            {
                database.DeleteAll<DeviationRadiusFacilities>();
            }
        }

        public void SaveDeviationRadiusItem(Collection<DeviationRadiusFacilities> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        public int GetDeviationRadiusCount()
        {
            lock (locker)
            {
                return database.Table<DeviationRadiusFacilities>().Count();
            }
        }

        /// <summary>
        /// Day radius in km of the driver's facility; 0 when none is stored.
        /// </summary>
        public double GetDistanceRadiusDay()
        {
            var facility = GetDeviationRadiusOfDriverFacility();
            return facility == null ? 0 : facility.DayRadiusinKms;
        }

        /// <summary>
        /// Night radius in km of the driver's facility; 0 when none is stored.
        /// </summary>
        public double GetDistanceRadiusNight()
        {
            var facility = GetDeviationRadiusOfDriverFacility();
            return facility == null ? 0 : facility.NightRadiusinKms;
        }

        DeviationRadiusFacilities GetDeviationRadiusOfDriverFacility()
        {
            int facilityID = ConfigurationHelper.Driver_FacilityID;
            lock (locker)
            {
                return database.Table<DeviationRadiusFacilities>().Where(x => x.FacilityID == facilityID).FirstOrDefault();
            }
        }
        #endregion

        #region Geofence zones (list 4)
        public void DeleteGeofenceRecords()
        {
            lock (locker)
            {
                database.DeleteAll<GeoFenceZoneList>();
                geofenceZones = new List<GeoFenceZoneList>();
            }
        }

        public void SaveGeofenceListItem(Collection<GeoFenceZoneList> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
                geofenceZones = database.Table<GeoFenceZoneList>().ToList();
            }
        }

        public int GetGeofenceZonesCount()
        {
            lock (locker)
            {
                return database.Table<GeoFenceZoneList>().Count();
            }
        }

        public int GetGeofenceZonesCountfromObj()
        {
            return geofenceZones.Count;
        }

        public IEnumerable<GeoFenceZoneList> GetAllGeofenceItemsfromObj()
        {
            return geofenceZones;
        }
        #endregion

        #region Server ports (list 5)
        public void DeleteServerPortData()
        {
            lock (locker)
            {
                database.DeleteAll<ServerPortList>();
            }
        }

        public void SavePortListItem(Collection<ServerPortList> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        public int GetServerPortsCount()
        {
            lock (locker)
            {
                return database.Table<ServerPortList>().Count();
            }
        }
        #endregion

        #region Speed limits (list 6)
        public void DeleteServerSpeedData()
        {
            lock (locker)
            {
                database.DeleteAll<SpeedList>();
            }
        }

        public void SaveSpeedListItem(Collection<SpeedList> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        public int GetServerSpeedCount()
        {
            lock (locker)
            {
                return database.Table<SpeedList>().Count();
            }
        }

        /// <summary>
        /// The speed limits of the driver's facility in sequence order, each applied to the
        /// speed window and limits through CommonUtility.ConvertOverSpeedStringIntoObj.
        /// </summary>
        public IEnumerable<SpeedList> GetAllSpeedItems()
        {
            string facilityID = ConfigurationHelper.Driver_FacilityID.ToString();
            List<SpeedList> speedItems;
            lock (locker)
            {
                speedItems = database.Table<SpeedList>().Where(x => x.FacilityID == facilityID).OrderBy(x => x.SequenceOrder).ToList();
            }
            return speedItems.Select(CommonUtility.ConvertOverSpeedStringIntoObj).ToList();
        }
        #endregion
    }
}
