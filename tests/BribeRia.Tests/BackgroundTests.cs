/*
 * Runs the app's background work end to end and checks what it does: tracking, uploads, trip
 * distance, geofence, over-speed, deviation, master lists, network and GPS state, the floating
 * icon and the exception log. Most tests start an AppSession from a seed whose config entries
 * SeedWith rewrites. They then drive the simulated Phone's location, network and lifecycle and
 * poll with WaitFor until the server's Received log or local state shows the effect. Reflection
 * helpers read views built in code and reset private statics of OTLocationService. Stored memory
 * fields, ConfigurationHelper statics and service statics persist between calls, so each test sets
 * what it relies on before acting.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Android.Content;
using Android.StandIn;
using Android.Support.V4.Content;
using BribeRia.ConfigurationClass;
using BribeRia.Droid;
using BribeRia.HelperClasses;
using BribeRia.XamlFiles;
using Xamarin.Forms;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>
    /// What runs in the background while the driver works: location tracking and its uploads,
    /// trip distance, geofence, over-speed and deviation, master-list sync, network/GPS state, the
    /// floating icon and the exception log.
    /// </summary>
    public class BackgroundTests
    {
        /// <summary>A seed whose config keys take the values given (timers in seconds).</summary>
        static string SeedWith(Action<JsonObject> edit, params (string key, string value)[] config) => AppSession.Seed(seed =>
        {
            // Each pair overwrites the Value of the first Config entry with that Key; First throws
            // if no entry has the key, so a misspelt key fails the seed instead of being ignored.
            // The edit runs afterwards and can override any of these.
            foreach (var (key, value) in config)
                seed["Config"].AsArray().First(c => (string)c["Key"] == key)["Value"] = value;
            edit?.Invoke(seed);
        });

        /// <summary>A view the page builds in code (a field, no x:Name).</summary>
        static T View<T>(Page page, string field) =>
            (T)page.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);

        /// <summary>What a restart clears of the trip distance: its running state in memory (the stored values stay).</summary>
        static void RestartDistanceService()
        {
            // Resets three private static fields by name; GetField returns null for a name that no
            // longer exists, so a renamed field makes this throw rather than silently skip. The
            // stored distance is untouched, which is why GetDistanceTraveled is unchanged right
            // after a restart.
            foreach (var (name, value) in new (string, object)[] { ("_totalDistance", 0d), ("IsDistanceCalculationEnabled", false), ("_currentLocation", null) })
                typeof(OTLocationService).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, value);
        }

        /// <summary>
        /// True when any received request has this operation and its JSON contains every given
        /// substring. With no substrings, All is true, so only the operation is checked, as in the
        /// PanicAlert check that expects none.
        /// </summary>
        static bool Pushed(AppSession app, string operation, params string[] contains) =>
            app.Server.State.Received.Any(r => r.Operation == operation && contains.All(r.Json.Contains));

        #region Through the app
        /// <summary>Trip 100101 in progress: the sign-in starts its trip tracking.</summary>
        static string TripInProgress(params (string key, string value)[] config) => SeedWith(s => s["Trips"][0]["Status"] = 3, config);

        /// <summary>
        /// Lists every received request as "operation json" per line, passed as the assertion
        /// message so a timeout shows what did reach the server.
        /// </summary>
        static string Received(AppSession app) => string.Join("\n", app.Server.State.Received.Select(r => r.Operation + " " + r.Json));

        [Fact]
        public void InATripFixesReachTheServerMissedOnesAreSentAgainAndTheServerGivesItsDistance()
        {
            // GPS pushed via the API and missed signals re-sent each second.
            using (var app = AppSession.Start(TripInProgress(("39", "true"), ("90", "1"), ("28", "1"))))
            {
                app.SignIn();
                Phone.SetLocation(12.9360, 77.696, 5, 20);
                // The fix must carry the trip id 100101 and its latitude for the push to count.
                Assert.True(Phone.WaitFor(() => Pushed(app, "PushGPSData", "100101", "12.936"), 20000), Received(app));

                // Network off: a fix then is missed, and re-sent once it is back.
                Phone.SetNetwork(false);
                Phone.SetLocation(12.9400, 77.7001, 5, 0);
                // The fix is taken while the network is off. The pause lets the app try and miss
                // it before the network returns, so the later push of 77.7001 can only come from
                // the resend of missed signals.
                System.Threading.Thread.Sleep(2500);
                Phone.SetNetwork(true);
                // The ^\d+\.\d\d$ pattern that follows only requires the server's distance to be a
                // number with two decimals, not a particular value.
                Assert.True(Phone.WaitFor(() => Pushed(app, "PushGPSData", "77.7001"), 20000), Received(app));

                // 2: the server's distance over the pushed fixes.
                Assert.Matches(@"^\d+\.\d\d$", CommonUtility.CalculateDistTravelled("100101", AppSession.ActiveDriver));
            }
        }

        [Fact]
        public void InATripGeofenceOverSpeedAndDeviationReachTheServer()
        {
            // The background timers tick each second; the provider's speed counts; one fix off the route raises the panic.
            var seed = TripInProgress(("54", "1"), ("52", "1"), ("65", "1"), ("114", "true"), ("119", "true"), ("124", "1"));
            // The device starts near the first test fix, so the later move stays on the route and
            // only the geofence and speed react.
            using (var app = AppSession.Start(seed, device => { device.Location.Latitude = 12.9352; device.Location.Longitude = 77.695; }))
            {
                app.SignIn();
                // Waits for both master lists to arrive (versions "1"); a fix sent earlier would
                // have no zones or speed limits to check against.
                Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetFieldInMemory(Constants.Geofence_Ver) == "1"
                    && DependencyServicesHelper.GetFieldInMemory(Constants.Speed_Ver) == "1", 20000));

                // In the facility's zone at 72 km/h; then far off the route.
                Phone.SetLocation(12.9360, 77.696, 5, 20);
                // The fix's speed of 20 m/s is 20 × 3.6 = 72 km/h, the speed the test's own
                // comment names. It must produce a geofence entry for Tech Park East with
                // GeofenceType 1 and an over-speed push with SpeedType 3 for trip 100101.
                Assert.True(Phone.WaitFor(() => Pushed(app, "PushGeofenceData", "Tech Park East", "\"GeofenceType\":1")
                    && Pushed(app, "PushOverSpeedData", "\"SpeedType\":3", "100101"), 20000), Received(app));
                Assert.Contains(Phone.Toasts, t => t.Text.StartsWith("Over speed alert 1 "));
                // The first fix is still on the route, so no panic may have been sent yet.
                Assert.False(Pushed(app, "PanicAlert"));
                // Jumping to 13.3, 77.2 leaves both the route and the zone: a PanicType 8 panic
                // and a GeofenceType 2 push are expected.
                Phone.SetLocation(13.3, 77.2, 5, 0);
                Assert.True(Phone.WaitFor(() => Pushed(app, "PanicAlert", "\"PanicType\":8", "13.3") && Pushed(app, "PushGeofenceData", "\"GeofenceType\":2"), 20000), Received(app));
            }
        }

        [Fact]
        public void NetworkStateReachesTheBannerAndDecliningToTurnOnLocationClosesTheApp()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                var schedule = app.WaitForPage<RideSchedule>();
                // The banner has no x:Name, so it is read from the page's private field through
                // View.
                var banner = View<StackLayout>(schedule, "slNetworkError");
                Phone.SetNetwork(false);
                Assert.True(Phone.WaitFor(() => banner.IsVisible && View<Label>(schedule, "lblNetworkmsg").Text.Contains("Internet")));
                Phone.SetNetwork(true);
                Assert.True(Phone.WaitFor(() => !banner.IsVisible));

                Phone.SetLocationEnabled(false);
                Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "Turn on device location")));
                // Declining the location prompt must end with the app killed, not merely with the
                // dialog closed.
                Phone.OpenDialogs.First(d => d.Title == "Turn on device location").Tap("No thanks");
                Assert.True(Phone.WaitFor(() => Phone.AppKilled));
            }
        }

        [Fact]
        public void InTheBackgroundTheFloatingIconShowsAndBackInFrontItGoes()
        {
            using (var app = AppSession.Start())
            {
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity, 30000));
                Phone.Home();
                // The floating icon is the window view that is an ImageView showing the caricon
                // drawable.
                Assert.True(Phone.WaitFor(() => Phone.WindowViews.OfType<Android.Widget.ImageView>().Any(v => v.ImageResource == Resource.Drawable.caricon)));
                Phone.OpenApp();
                // Back in front, every window view must be gone, not just the icon hidden.
                Assert.True(Phone.WaitFor(() => Phone.WindowViews.Count == 0));

                // The screen going off shows it too; on again, it goes.
                Android.App.Application.Context.SendBroadcast(new Intent("android.intent.action.SCREEN_OFF"));
                // SCREEN_OFF alone, without leaving the app, must add exactly one window view.
                Assert.True(Phone.WaitFor(() => Phone.WindowViews.Count == 1));
                Android.App.Application.Context.SendBroadcast(new Intent("android.intent.action.SCREEN_ON"));
                Assert.True(Phone.WaitFor(() => Phone.WindowViews.Count == 0));
            }
        }

        [Fact]
        public void AMainActivityMadeAgainAloneAnswersTheLocationState()
        {
            // Without Play Services, location off reaches MainActivity as a "CommonReceiver" message.
            using (var app = AppSession.Start(device: d => d.PlayServices = false))
            {
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity, 30000));
                var first = Phone.CurrentActivity;
                // Finish runs through RunOnMain so the activity is closed on the main thread; the
                // test then waits until no activity is current.
                Phone.RunOnMain(() => first.Finish());
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity == null));
                Phone.OpenApp();
                // The reference check makes sure a fresh MainActivity answers, not the finished
                // one.
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity && Phone.CurrentActivity != first, 30000));

                Phone.SetLocationEnabled(false);
                Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "GPS Connectivity")));
                // WaitIdle lets any late receivers run first. Single then proves only one GPS
                // Connectivity dialog appears, so the finished activity does not answer as well.
                Phone.WaitIdle();
                Assert.Single(Phone.OpenDialogs, d => d.Title == "GPS Connectivity");
            }
        }

        [Fact]
        public void AJobsExceptionReachesTheServersLog()
        {
            using (var app = AppSession.Start())
            {
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity, 30000));
                // A geofence broadcast without its entry.
                LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(new Intent(GeofenceIntentReceiver.Action));
                // The broadcast carries no geofence entry; the job's failure must still reach the
                // server as an ExceptionLogMobile request.
                Assert.True(Phone.WaitFor(() => app.Server.State.Received.Any(r => r.Operation == "ExceptionLogMobile")));
            }
        }
        #endregion

        #region Master lists
        [Fact]
        public void OnTheNextStartOnlyListsNewerThanTheStoredVersionAreDownloaded()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                // The lists newer than the new device's are saved with their versions.
                Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetFieldInMemory(Constants.Geofence_Ver) == "1"
                    && DependencyServicesHelper.GetFieldInMemory(Constants.Speed_Ver) == "1" && DependencyServicesHelper.GetFieldInMemory(Constants.StartEndRadius_Ver) == "1", 20000));
                // The seed's geofence list holds two zones.
                Assert.Equal(2, App.Database.GetGeofenceZonesCountfromObj());

                // The device holds no zones at version 0, no start/end radius at version 0, and no speed rows at version 1.
                App.Database.DeleteGeofenceRecords();
                App.Database.DeleteServerSpeedData();
                App.Database.DeleteStartEndRangeFacilitiesData();
                DependencyServicesHelper.SetFieldInMemory(Constants.Geofence_Ver, "0");
                DependencyServicesHelper.SetFieldInMemory(Constants.StartEndRadius_Ver, "0");

                // Launch starts the app again on the same device, so memory fields and the
                // database carry over.
                app.Launch();
                app.WaitForPage<RideSchedule>();
                // The radius version is awaited first; the following assertions read state from
                // the same refresh.
                Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetFieldInMemory(Constants.StartEndRadius_Ver) == "1", 20000));
                Assert.Equal("1", DependencyServicesHelper.GetFieldInMemory(Constants.Geofence_Ver));
                Assert.Equal(2, App.Database.GetGeofenceZonesCountfromObj());
                Assert.Equal(2, App.Database.GetStrEndRangeFacilitiesCount());
                // Zero speed rows proves the speed list, already at the server's version, was not
                // downloaded again.
                Assert.Equal(0, App.Database.GetServerSpeedCount());
            }
        }
        #endregion

        #region Trip tracking and distance
        static void Fix(double latitude, double longitude)
        {
            Phone.SetLocation(latitude, longitude);
            // WaitIdle makes the service process each fix before the next one, so fixes are
            // measured in order.
            Phone.WaitIdle();
        }

        [Fact]
        public void TripDistanceAddsFixesAcrossARestartAndTheNextTripStartsFromZero()
        {
            using (var app = AppSession.Start(device: d => { d.Location.Latitude = 12.9700; d.Location.Longitude = 77.5900; }))
            {
                // Tracking must be running, shown by a non-empty LocationStack, before the
                // distance calculation starts.
                Assert.True(Phone.WaitFor(() => OTLocationService.LocationStack?.Count > 0, 30000));
                var distance = DependencyService.Get<Interfaces.IOTLocationService>();
                // The in-progress flag is set in memory before starting, as a trip in progress
                // would leave it.
                DependencyServicesHelper.SetFieldInMemory(Constants.is_In_Progress, Constants.String_Value_True);
                distance.StartTripDistanceCalculation();
                Fix(12.9700, 77.5900);
                Fix(12.9800, 77.5900);
                // The same point again adds nothing.
                Fix(12.9800, 77.5900);
                double first = distance.GetDistanceTraveled();
                // 0.01° of latitude is about 1112 m, hence the 1100–1125 range.
                Assert.InRange(first, 1100, 1125);

                RestartDistanceService();
                // After the restart the stored distance is still returned, but _currentLocation is
                // null.
                Assert.Equal(first, distance.GetDistanceTraveled());
                // With no previous point, this fix only becomes the new start, although 0.01° of
                // longitude is about 1083 m at this latitude. Only the next 0.01° latitude step
                // (~1112 m) is added, so the total is first + 1100–1125.
                Fix(12.9800, 77.6000);
                Fix(12.9900, 77.6000);
                double total = distance.StopTripDistanceCalculation();
                Assert.InRange(total, first + 1100, first + 1125);

                distance.StartTripDistanceCalculation();
                Fix(12.9910, 77.6000);
                // The total restarts at zero, but the last fix, 12.9900, still serves as the
                // starting point. The 0.001° step to 12.9910 is about 111 m.
                Assert.InRange(distance.StopTripDistanceCalculation(), 100, 120);

                // Each associate's distance runs from its own check-in; out and in again starts afresh.
                distance.StartTripDistanceCalculation();
                distance.LogLocationOnAssociateCheckIn("1001");
                Fix(12.9920, 77.6000);
                distance.LogLocationOnAssociateCheckIn("1002");
                Fix(12.9930, 77.6000);
                // 1001 checked in at 12.9910, so two 0.001° steps give about 222 m. 1002 checked
                // in at 12.9920 and covered one step, about 111 m.
                Assert.InRange(distance.GetDistanceTravelledOnAssociateCheckOut("1001"), 220, 225);
                Assert.InRange(distance.GetDistanceTravelledOnAssociateCheckOut("1002"), 110, 113);
                distance.LogLocationOnAssociateCheckIn("1001");
                Fix(12.9940, 77.6000);
                // After checking out, a new check-in for 1001 counts only from 12.9930, one step
                // of about 111 m.
                Assert.InRange(distance.GetDistanceTravelledOnAssociateCheckOut("1001"), 110, 113);

                // A check-out before any fix of a new start.
                distance.StopTripDistanceCalculation();
                RestartDistanceService();
                distance.LogLocationOnAssociateCheckIn("1003");
                // With the restart clearing the current location and no fix yet, the check-in has
                // no starting point and the check-out reports 0.
                Assert.Equal(0, distance.GetDistanceTravelledOnAssociateCheckOut("1003"));
            }
        }

        [Fact]
        public void ATripStaysTrackedThroughChecksUntilItEnds()
        {
            using (var app = AppSession.Start())
            {
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity, 30000));
                var tracking = DependencyService.Get<Interfaces.ILocService>();

                tracking.StartLocationUpdates(AppSession.ActiveDriver, "100101", false, false);
                Assert.True(LocService.Is_In_Progress);
                // The master-list refresh checks the updates without a trip: the trip stays.
                tracking.StartLocationUpdates(AppSession.ActiveDriver, string.Empty, false, true);
                Assert.True(LocService.Is_In_Progress);
                // The trip ended (ProgressPage): the same check is the normal mode again.
                DependencyServicesHelper.SetFieldInMemory(Constants.is_In_Progress, Constants.String_Value_False);
                tracking.StartLocationUpdates(AppSession.ActiveDriver, string.Empty, false, true);
                Assert.False(LocService.Is_In_Progress);

                tracking.StartLocationUpdates(AppSession.ActiveDriver, "100101", false, false);
                // Stopping clears the flag even though the stored in-progress field was left false
                // earlier.
                tracking.StopLocationUpdates(false, false, true);
                Assert.False(LocService.Is_In_Progress);
            }
        }
        #endregion

        #region Speed and over-speed
        /// <summary>
        /// Android's Location.Time is in milliseconds, so times 60_000 apart are 60 s apart.
        /// Longitude is fixed, so only the latitude moves.
        /// </summary>
        static Android.Locations.Location At(double latitude, long time, float accuracy = 5, float speed = 0) =>
            new Android.Locations.Location("gps") { Latitude = latitude, Longitude = 77.59, Time = time, Accuracy = accuracy, Speed = speed };

        [Fact]
        public void FixSpeedComesFromDistanceAndTimeLessTheAccuracyBandAndAJumpHasNone()
        {
            var service = new LocService();
            // These are static and shared with other tests, so every switch the speed depends on
            // is set before measuring.
            ConfigurationHelper.IsGoogleSpeedEnabled = false;
            ConfigurationHelper.IsDeviceTimeEnabled = false;
            ConfigurationHelper.IsSpeedSubtractEnabled = false;
            ConfigurationHelper.max_speed_range = 120;
            var start = At(12.9700, 1_000_000);

            // 0.009 degrees of latitude (about 1000 m) in 60 s: 60 km/h.
            Assert.InRange(service.GenerateSpeed(start, At(12.9790, 1_060_000)) * 3.6, 59, 61);
            // No previous fix gives NaN, and so do two fixes with the same time.
            Assert.True(float.IsNaN(service.GenerateSpeed(null, At(12.9790, 1_060_000))));
            Assert.True(float.IsNaN(service.GenerateSpeed(start, At(12.9790, 1_000_000))));
            // 1000 m in 10 s is 360 km/h: a jump.
            Assert.True(float.IsNaN(service.GenerateSpeed(start, At(12.9790, 1_010_000))));

            ConfigurationHelper.IsSpeedSubtractEnabled = true;
            (ConfigurationHelper.speed_accuracy1, ConfigurationHelper.speed_accuracy2, ConfigurationHelper.speed_accuracy3) = (20, 50, 100);
            (ConfigurationHelper.speed_subtract1, ConfigurationHelper.speed_subtract2, ConfigurationHelper.speed_subtract3) = (1, 5, 10);
            // Accuracy 60 is at least 50 and below 100, so 5 km/h comes off: 60 → 55. Accuracy 150
            // is past 100: 10 comes off, giving 50. Accuracy 10 is below 20, so nothing comes off.
            Assert.InRange(service.GenerateSpeed(start, At(12.9790, 1_060_000, accuracy: 60)) * 3.6, 54, 56);
            Assert.InRange(service.GenerateSpeed(start, At(12.9790, 1_060_000, accuracy: 150)) * 3.6, 49, 51);
            Assert.InRange(service.GenerateSpeed(start, At(12.9790, 1_060_000, accuracy: 10)) * 3.6, 59, 61);

            ConfigurationHelper.IsGoogleSpeedEnabled = true;
            // With the provider's speed enabled, its 7 m/s is returned as is, even without a
            // previous fix.
            Assert.Equal(7f, service.GenerateSpeed(null, At(12.9790, 1_060_000, speed: 7)));
        }

        [Fact]
        public void OverSpeedCountShownToTheDriverStartsAgainOnANewDay()
        {
            using (var app = AppSession.Start())
            {
                Assert.True(Phone.WaitFor(() => Phone.CurrentActivity is MainActivity, 30000));
                // A count of 7 stored for yesterday's date: the next alert must show 1, not 8,
                // because the day changed.
                DependencyServicesHelper.SetFieldInMemory(Constants.OverSpeedTime, DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd"));
                DependencyServicesHelper.SetFieldInMemory(Constants.OverSpeedCount, "7");

                OverSpeedIntentReceiver.Send(new EntityModel.OverSpeedEntries { SpeedType = 3, Speed = 80 });
                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text.StartsWith("Over speed alert 1 "))));
                OverSpeedIntentReceiver.Send(new EntityModel.OverSpeedEntries { SpeedType = 2, Speed = 55 });
                // The second alert on the same day counts on from 1 to 2.
                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text.StartsWith("Over speed alert 2 "))));
            }
        }
        #endregion

        #region Deviation
        [Fact]
        public void DeviationPanicWaitsOutItsTriggerWindowAndTakesOnlyFreshSignals()
        {
            // A fixed time keeps the boundary cases below exact. The local At formats minutes from
            // it in the same yyyy-MM-dd HH:mm:ss form the checks parse.
            var now = new DateTime(2026, 3, 1, 10, 0, 0);
            string At(int minutes) => now.AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss");

            // true holds the panic back: one was raised within the last 5 minutes.
            Assert.False(CommonUtility.CompareDeviationTime(null, At(0), 5));
            Assert.True(CommonUtility.CompareDeviationTime(At(-3), At(0), 5));
            Assert.False(CommonUtility.CompareDeviationTime(At(-5), At(0), 5));

            // A signal exactly 60 s old still counts as fresh; one 61 s old does not.
            Assert.True(CommonUtility.isDeviationSignalsProper(At(0), now.AddSeconds(-60).ToString("yyyy-MM-dd HH:mm:ss"), 60));
            Assert.False(CommonUtility.isDeviationSignalsProper(At(0), now.AddSeconds(-61).ToString("yyyy-MM-dd HH:mm:ss"), 60));
        }
        #endregion
    }
}
