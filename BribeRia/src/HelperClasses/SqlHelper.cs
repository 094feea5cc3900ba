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

        #region Whole lists
        void DeleteAll<T>()
        {
            lock (locker)
            {
                database.DeleteAll<T>();
            }
        }

        void SaveAll<T>(IEnumerable<T> items)
        {
            lock (locker)
            {
                database.InsertAll(items);
            }
        }

        int Count<T>() where T : new()
        {
            lock (locker)
            {
                return database.Table<T>().Count();
            }
        }
        #endregion

        #region Start and end radius (list 9)
        public void DeleteStartEndRangeFacilitiesData()
        {
            DeleteAll<StartEndRangeFacilitiesList>();
        }

        public void SaveStartEndRangeFacilitiesItem(Collection<StartEndRangeFacilitiesList> items)
        {
            SaveAll(items);
        }

        public int GetStrEndRangeFacilitiesCount()
        {
            return Count<StartEndRangeFacilitiesList>();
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
            DeleteAll<GPSFacilitiesForBatch>();
        }

        public void SaveGPSFacilitiesItem(Collection<GPSFacilitiesForBatch> items)
        {
            SaveAll(items);
        }

        public int GetGPSFacilitiesCount()
        {
            return Count<GPSFacilitiesForBatch>();
        }
        #endregion

        #region Deviation radius (list 8)
        public void DeleteDeviationRadiusData()
        {
            DeleteAll<DeviationRadiusFacilities>();
        }

        public void SaveDeviationRadiusItem(Collection<DeviationRadiusFacilities> items)
        {
            SaveAll(items);
        }

        public int GetDeviationRadiusCount()
        {
            return Count<DeviationRadiusFacilities>();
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
            return Count<GeoFenceZoneList>();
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
            DeleteAll<ServerPortList>();
        }

        public void SavePortListItem(Collection<ServerPortList> items)
        {
            SaveAll(items);
        }

        public int GetServerPortsCount()
        {
            return Count<ServerPortList>();
        }
        #endregion

        #region Speed limits (list 6)
        public void DeleteServerSpeedData()
        {
            DeleteAll<SpeedList>();
        }

        public void SaveSpeedListItem(Collection<SpeedList> items)
        {
            SaveAll(items);
        }

        public int GetServerSpeedCount()
        {
            return Count<SpeedList>();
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
