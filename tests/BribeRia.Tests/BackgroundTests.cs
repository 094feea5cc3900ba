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
            foreach (var (key, value) in config)
                seed["Config"].AsArray().First(c => (string)c["Key"] == key)["Value"] = value;
            edit?.Invoke(seed);
        });

        /// <summary>A view the page builds in code (a field, no x:Name).</summary>
        static T View<T>(Page page, string field) =>
            (T)page.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);

        static bool Pushed(AppSession app, string operation, params string[] contains) =>
            app.Server.State.Received.Any(r => r.Operation == operation && contains.All(r.Json.Contains));

        #region Through the app
        [Fact]
        public void InATripFixesGeofenceOverSpeedAndDeviationReachTheServerAndTheDeviceStateReachesThePages()
        {
            // Trip 100101 is in progress: the sign-in starts trip tracking at its facility; every
            // background timer ticks each second; the provider's speed counts; one fix off the route raises the panic.
            var seed = SeedWith(s => s["Trips"][0]["Status"] = 3, ("39", "true"), ("90", "1"), ("28", "1"), ("54", "1"), ("52", "1"), ("65", "1"),
                ("114", "true"), ("119", "true"), ("124", "1"));
            using (var app = AppSession.Start(seed, device => { device.Location.Latitude = 12.9352; device.Location.Longitude = 77.695; }))
            {
                app.SignIn();

                // 4: the master lists newer than the device's are saved with their versions.
                Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetFieldInMemory(Constants.Geofence_Ver) == "1"
                    && DependencyServicesHelper.GetFieldInMemory(Constants.Speed_Ver) == "1" && DependencyServicesHelper.GetFieldInMemory(Constants.StartEndRadius_Ver) == "1", 20000));
                Assert.Equal(2, App.Database.GetGeofenceZonesCountfromObj());

                // 1, 3: in the facility's zone, then at 72 km/h; then far off the route.
                Phone.SetLocation(12.9360, 77.696, 5, 20);
                Assert.True(Phone.WaitFor(() => Pushed(app, "PushGPSData", "100101", "12.936")
                    && Pushed(app, "PushGeofenceData", "Tech Park East", "\"GeofenceType\":1")
                    && Pushed(app, "PushOverSpeedData", "\"SpeedType\":3", "100101"), 20000), Received(app));
                Assert.Contains(Phone.Toasts, t => t.Text.StartsWith("Over speed alert 1 "));
                Assert.False(Pushed(app, "PanicAlert"));
                Phone.SetLocation(13.3, 77.2, 5, 0);
                Assert.True(Phone.WaitFor(() => Pushed(app, "PanicAlert", "\"PanicType\":8", "13.3") && Pushed(app, "PushGeofenceData", "\"GeofenceType\":2"), 20000), Received(app));

                // 2: the server's distance over the pushed fixes.
                Assert.Matches(@"^\d+\.\d\d$", CommonUtility.CalculateDistTravelled("100101", AppSession.ActiveDriver));

                // 5 and 1: network off shows the banner; a fix then is missed and re-sent once back.
                var schedule = app.WaitForPage<RideSchedule>();
                var banner = View<StackLayout>(schedule, "slNetworkError");
                Phone.SetNetwork(false);
                Assert.True(Phone.WaitFor(() => banner.IsVisible && View<Label>(schedule, "lblNetworkmsg").Text.Contains("Internet")));
                Phone.SetLocation(12.9400, 77.7001, 5, 0);
                System.Threading.Thread.Sleep(2500);
                Phone.SetNetwork(true);
                Assert.True(Phone.WaitFor(() => !banner.IsVisible));
                Assert.True(Phone.WaitFor(() => Pushed(app, "PushGPSData", "77.7001"), 20000), Received(app));

                // 6: in the background the floating icon shows; back in front it goes.
                Phone.RunOnMain(() => Application.Current.SendSleep());
                Assert.True(FloatingWidgetService.IsIconShown);
                Phone.RunOnMain(() => Application.Current.SendResume());
                Assert.False(FloatingWidgetService.IsIconShown);

                // 7: a job's exception reaches the server's log.
                LocalBroadcastManager.GetInstance(Android.App.Application.Context).SendBroadcast(new Intent(GeofenceIntentReceiver.Action));
                Assert.True(Phone.WaitFor(() => app.Server.State.Received.Any(r => r.Operation == "ExceptionLogMobile")));

                // 5: location off asks to turn it on; declining closes the app.
                Phone.SetLocationEnabled(false);
                Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "Turn on device location")));
                Phone.OpenDialogs.First(d => d.Title == "Turn on device location").Tap("No thanks");
                Assert.True(Phone.WaitFor(() => Phone.AppKilled));
            }
        }

        static string Received(AppSession app) => string.Join("\n", app.Server.State.Received.Select(r => r.Operation + " " + r.Json));
        #endregion
    }
}
