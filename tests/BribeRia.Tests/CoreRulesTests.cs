// Compiles once App (App.Database, App.AppVersionCode) is in the shared project: remove the #if then.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.Json.Nodes;
using Android.StandIn;
using BribeRia.ConfigurationClass;
using BribeRia.EntityModel;
using BribeRia.HelperClasses;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>
    /// The rules the jobs rest on that the core carries: the master lists in SQLite (replaced
    /// whole, read for the driver's facility, the geofence copy in memory) and the day/night
    /// windows that pick the distance radius and the speed limits. They share the static
    /// settings, so they run one at a time.
    /// </summary>
    [Collection("Core settings")]
    public class CoreRulesTests
    {
        #region Master lists
        /// <summary>
        /// Seeds three rows, then replaces them the way a newer list is stored. The count check
        /// only passes if the delete removed every earlier row, including facility 9's row that the
        /// newer list drops: three old rows plus two new would fail it.
        /// </summary>
        [Fact]
        public void StartEndRadiusListIsReplacedWholeAndReadForTheDriversFacility()
        {
            var db = new SqlHelper();
            // Starting from an empty table keeps rows left by earlier tests out of the count,
            // since every SqlHelper here reads the same stored data.
            db.DeleteStartEndRangeFacilitiesData();
            db.SaveStartEndRangeFacilitiesItem(new Collection<StartEndRangeFacilitiesList>
            {
                new StartEndRangeFacilitiesList { ID = 1, CityID = 1, FacilityID = 7, StartRadiusinMtrs = 300, EndRadiusinMtrs = 500 },
                new StartEndRangeFacilitiesList { ID = 2, CityID = 1, FacilityID = 8, StartRadiusinMtrs = 100, EndRadiusinMtrs = 200 },
                new StartEndRangeFacilitiesList { ID = 3, CityID = 2, FacilityID = 9, StartRadiusinMtrs = 150, EndRadiusinMtrs = 250 },
            });

            // A newer version of the list, as CommonUtility stores it: delete, then save all.
            var fetched = new Collection<StartEndRangeFacilitiesList>
            {
                new StartEndRangeFacilitiesList { ID = 1, CityID = 1, FacilityID = 7, StartRadiusinMtrs = 250, EndRadiusinMtrs = 450 },
                new StartEndRangeFacilitiesList { ID = 2, CityID = 1, FacilityID = 8, StartRadiusinMtrs = 100, EndRadiusinMtrs = 200 },
            };
            db.DeleteStartEndRangeFacilitiesData();
            db.SaveStartEndRangeFacilitiesItem(fetched);

            // The version is kept only when this count equals the rows fetched.
            Assert.Equal(fetched.Count, db.GetStrEndRangeFacilitiesCount());
            ConfigurationHelper.Driver_FacilityID = 7;
            // 250 and 450 are the newer values for facility 7, so the old 300/500 row is gone.
            // Both reads look up the row by the static Driver_FacilityID set just above.
            Assert.Equal(250, db.GetRangeforStart());
            Assert.Equal(450, db.GetRangeforEnd());
            // With no row for the facility, the start radius reads as 0 rather than failing.
            ConfigurationHelper.Driver_FacilityID = 99;
            Assert.Equal(0, db.GetRangeforStart());
        }

        /// <summary>
        /// Zones are held both in SQLite and in a copy inside the SqlHelper object. Saving fills
        /// the copy at once, and a new instance starts with it empty. Loading rebuilds it from
        /// SQLite, and deleting empties it again.
        /// </summary>
        [Fact]
        public void GeofenceZonesInMemoryFollowTheStoredListAndReloadOnStart()
        {
            var db = new SqlHelper();
            db.DeleteGeofenceRecords();
            db.SaveGeofenceListItem(new Collection<GeoFenceZoneList>
            {
                new GeoFenceZoneList { GeofenceName = "North gate", Latitude = 12.97, Longitude = 77.59, FacilityID = 7 },
                new GeoFenceZoneList { GeofenceName = "South gate", Latitude = 12.91, Longitude = 77.60, FacilityID = 7 },
            });
            Assert.Equal(2, db.GetGeofenceZonesCountfromObj());

            // A new start: the copy is empty until SetdatafromSQLLite loads it from the file.
            var restarted = new SqlHelper();
            Assert.Equal(0, restarted.GetGeofenceZonesCountfromObj());
            restarted.SetdatafromSQLLite();
            // Names are sorted before comparing, so the check does not depend on the order in
            // which the rows come back.
            Assert.Equal(new[] { "North gate", "South gate" }, restarted.GetAllGeofenceItemsfromObj().Select(x => x.GeofenceName).OrderBy(x => x));

            restarted.DeleteGeofenceRecords();
            Assert.Equal(0, restarted.GetGeofenceZonesCountfromObj());
        }

        /// <summary>
        /// Facility 8's row carries values that match none of the asserts, so any of them turning
        /// up would show the rows were not filtered by the driver's facility.
        /// </summary>
        [Fact]
        public void StoredSpeedLimitsOfTheDriversFacilitySetTheLimitsAndWindow()
        {
            var db = new SqlHelper();
            db.DeleteServerSpeedData();
            db.SaveSpeedListItem(new Collection<SpeedList>
            {
                new SpeedList { FacilityID = "7", SpeedType = 1, StartAM = "6,30", StartPM = "21,0", AMSpeed = 40, PMSpeed = 30, SequenceOrder = 1 },
                new SpeedList { FacilityID = "7", SpeedType = 2, StartAM = "6,30", StartPM = "21,0", AMSpeed = 60, PMSpeed = 50, SequenceOrder = 2 },
                new SpeedList { FacilityID = "7", SpeedType = 3, StartAM = "6,30", StartPM = "21,0", AMSpeed = 80, PMSpeed = 70, SequenceOrder = 3 },
                new SpeedList { FacilityID = "8", SpeedType = 2, StartAM = "5,0", StartPM = "20,0", AMSpeed = 99, PMSpeed = 98, SequenceOrder = 1 },
            });
            // GetAllSpeedItems selects rows by this static value, so it has to be set before the
            // call.
            ConfigurationHelper.Driver_FacilityID = 7;

            db.GetAllSpeedItems();

            // Worked: warn AM is 60, which is type 2's AMSpeed, and critical PM is 70, which is
            // type 3's PMSpeed. "6,30" and "21,0" split into 6 h 30 min for the start and 21 h 0
            // min for the end.
            Assert.Equal(60m, ConfigurationHelper.speed_Warn_AMValue);
            Assert.Equal(70m, ConfigurationHelper.speed_Critical_PMValue);
            Assert.Equal(new[] { 6, 30, 21, 0 }, new[] { ConfigurationHelper.speed_starttime_Hours, ConfigurationHelper.speed_starttime_Minutes, ConfigurationHelper.speed_endtime_Hours, ConfigurationHelper.speed_endtime_Minutes });
        }
        #endregion

        #region Day and night windows
        /// <summary>
        /// "h,m" of now moved by the hours given (wrapping past midnight).
        /// </summary>
        static string HoursFromNow(int hours)
        {
            // AddHours wraps past midnight by itself: at 23:15, +2 gives 1:15 and so "1,15".
            // Minutes are not padded, so 9:05 becomes "9,5", the same form as "21,0".
            var time = DateTime.Now.AddHours(hours);
            return time.Hour + "," + time.Minute;
        }

        [Fact]
        public void SpeedLimitsAreTheAMSetInsideTheWindowAndThePMSetOutside()
        {
            // Each set holds three comma-separated limits in type order, so type 2 takes the
            // middle value: 60 by day and 50 by night.
            ConfigurationHelper.Speed_AM_Value = "40,60,80";
            ConfigurationHelper.Speed_PM_Value = "30,50,70";

            // The window runs from two hours ago to two hours ahead, so now falls inside it and
            // the AM set applies.
            ConfigurationHelper.Speed_Start_AM = HoursFromNow(-2);
            ConfigurationHelper.Speed_Start_PM = HoursFromNow(2);
            // GetSpeedInfoForType reads the parsed values, so the strings have to be converted
            // again after each change.
            CommonUtility.ConvertOverSpeedStringIntoValues();
            Assert.Equal(60m, CommonUtility.GetSpeedInfoForType(2));

            // The whole window now lies ahead, so the current time is outside it and the PM set
            // gives 50 for type 2.
            ConfigurationHelper.Speed_Start_AM = HoursFromNow(2);
            ConfigurationHelper.Speed_Start_PM = HoursFromNow(4);
            CommonUtility.ConvertOverSpeedStringIntoValues();
            Assert.Equal(50m, CommonUtility.GetSpeedInfoForType(2));
            // Any type above warn is critical.
            Assert.Equal(70m, CommonUtility.GetSpeedInfoForType(4));
        }

        /// <summary>
        /// The two radii differ so that the result shows which branch was taken. Both window ends
        /// come from one captured now.
        /// </summary>
        [Fact]
        public void DistanceRadiusIsTheDayOneInsideTheWindowAndTheNightOneOutside()
        {
            ConfigurationHelper.DistanceRange = 0.5;
            ConfigurationHelper.DistanceRangeNight = 1.5;
            var now = DateTime.Now;

            var start = now.AddHours(-2);
            var end = now.AddHours(2);
            ConfigurationHelper.distance_starttime_Hours = start.Hour;
            ConfigurationHelper.distance_starttime_Minutes = start.Minute;
            ConfigurationHelper.distance_endtime_Hours = end.Hour;
            ConfigurationHelper.distance_endtime_Minutes = end.Minute;
            Assert.Equal(0.5, CommonUtility.GetDistanceRadius());

            start = now.AddHours(2);
            end = now.AddHours(4);
            ConfigurationHelper.distance_starttime_Hours = start.Hour;
            ConfigurationHelper.distance_starttime_Minutes = start.Minute;
            ConfigurationHelper.distance_endtime_Hours = end.Hour;
            ConfigurationHelper.distance_endtime_Minutes = end.Minute;
            Assert.Equal(1.5, CommonUtility.GetDistanceRadius());
        }
        #endregion

        #region After a sign-in (the server's config in the temp file, the driver's facility)
        /// <summary>
        /// First throws when the key is absent, so only keys already in the seeded Config array can
        /// be overwritten, and the edit is made in the JSON before the session starts.
        /// </summary>
        static void SetConfig(JsonObject seed, string key, string value) =>
            seed["Config"].AsArray().First(c => (string)c["Key"] == key)["Value"] = value;

        /// <summary>
        /// The asserts pair each seeded key with a setting: 1 with DistanceRange, 2 with
        /// RedirectTimer, 20 with AppDateTimeSLAinMinutes, 25 with ECC_Num, 45 with the distance
        /// window start, 75 with Is_Panic_Enabled and 117 with EndRadiusRange.
        /// </summary>
        [Fact]
        public void ConfigIsReadFromTheTempFileIntoTheSettings()
        {
            var seed = AppSession.Seed(s =>
            {
                SetConfig(s, "1", "4.5"); SetConfig(s, "2", "4500"); SetConfig(s, "20", "7");
                SetConfig(s, "25", "1800999001"); SetConfig(s, "45", "7,15"); SetConfig(s, "75", "false"); SetConfig(s, "117", "350");
            });
            using (var app = AppSession.Start(seed))
            {
                app.SignIn();
                // Clearing these after the sign-in means the asserts can only pass if
                // SetConfigValInStaticVars itself wrote them from the temp file.
                ConfigurationHelper.ECC_Num = null;
                ConfigurationHelper.DistanceRange = 0;
                ConfigurationHelper.AppDateTimeSLAinMinutes = 0;

                CommonUtility.SetConfigValInStaticVars();

                Assert.Equal("1800999001", ConfigurationHelper.ECC_Num);
                Assert.Equal(4.5, ConfigurationHelper.DistanceRange);
                Assert.Equal(4500, ConfigurationHelper.RedirectTimer);
                Assert.Equal(7, ConfigurationHelper.AppDateTimeSLAinMinutes);
                Assert.Equal(new[] { 7, 15 }, new[] { ConfigurationHelper.distance_starttime_Hours, ConfigurationHelper.distance_starttime_Minutes });
                Assert.False(ConfigurationHelper.Is_Panic_Enabled);
                Assert.Equal(350, ConfigurationHelper.EndRadiusRange);
            }
        }

        [Fact]
        public void DeviceClockCountsAsWrongOnlyBeyondTheAllowedMinutes()
        {
            // With 10 minutes allowed, a gap of exactly 10 minutes (10:10 against 10:00) still
            // counts as unchanged, while 11 minutes (9:49 against 10:00) counts as changed.
            ConfigurationHelper.AppDateTimeSLAinMinutes = 10;
            Assert.False(CommonUtility.isDatetimeChanged("2026-01-05 10:10", "2026-01-05 10:00"));
            Assert.True(CommonUtility.isDatetimeChanged("2026-01-05 09:49", "2026-01-05 10:00"));
        }

        /// <summary>Moves the phone's fix and waits until the location service holds it.</summary>
        static void MoveTo(double lat, double lng)
        {
            Phone.SetLocation(lat, lng);
            // The fix reaches the location service asynchronously. The wait compares latitudes by
            // exact equality, so it needs the service to report the very value that was set.
            Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetCurrentLocation()?.Latitude == lat), "the fix never reached the location service");
        }

        [Fact]
        public void StartEndAndCheckInOutRangesAreMeasuredFromTheCurrentFix()
        {
            // Facility 1 (the driver's): start within 500 m, end within 200 m.
            var seed = AppSession.Seed(s => s["MasterLists"]["9"]["Rows"][0]["EndRadiusinMtrs"] = 200);
            // metre turns metres into degrees of latitude, at about 111,195 m per degree on a
            // 6,371 km sphere, so lat + 300 * metre lies 300 m due north while the longitude stays
            // fixed.
            const double lat = 12.9352, lng = 77.6950, metre = 1 / 111195.0;
            using (var app = AppSession.Start(seed))
            {
                app.SignIn();
                // The lists are stored in the background after sign-in, so the test waits for list
                // 9's two rows before measuring.
                Assert.True(Phone.WaitFor(() => App.Database.GetStrEndRangeFacilitiesCount() == 2, 10000), "list 9 never stored");
                string distance, latitude, longitude;
                bool noGps;

                MoveTo(lat + 300 * metre, lng);
                // Worked: start uses the 500 m radius and 300 m is inside it, giving true and "300
                // meters"; the same fix fails against the 200 m end radius.
                Assert.True(CommonUtility.ValidatepickupdropforStartEnd(lat, lng, true, out distance, out noGps, out latitude, out longitude));
                Assert.Equal("300 meters", distance);
                Assert.False(noGps);
                Assert.False(CommonUtility.ValidatepickupdropforStartEnd(lat, lng, false, out distance, out noGps, out latitude, out longitude));

                MoveTo(lat + 700 * metre, lng);
                Assert.False(CommonUtility.ValidatepickupdropforStartEnd(lat, lng, true, out distance, out noGps, out latitude, out longitude));

                // Check-in/out: the day or night radius in km (both 2 here).
                ConfigurationHelper.DistanceRange = ConfigurationHelper.DistanceRangeNight = 2;
                // Check-in/out compares in km: 700 m is 0.7 km, inside 2 km, and is shown in
                // metres, while 5000 m shows as "5 km" and fails.
                Assert.True(CommonUtility.ValidateCheckINOUTlatlng(lat, lng, out distance, out noGps, out latitude, out longitude));
                Assert.Equal("700 meters", distance);
                MoveTo(lat + 5000 * metre, lng);
                Assert.False(CommonUtility.ValidateCheckINOUTlatlng(lat, lng, out distance, out noGps, out latitude, out longitude));
                Assert.Equal("5 km", distance);
                // A failed check still returns the current fix as text in the latitude
                // out-parameter.
                Assert.Equal(Phone.Settings.Location.Latitude.ToString(), latitude);
            }
        }
        #endregion
    }
}
