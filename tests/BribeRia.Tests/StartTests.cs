/*
 * Runs the app's cold start on the Phone. Each test loads DeviceSettings, clears its Hosts and
 * boots the Phone into a fresh temporary files folder. It then taps the icon of the assembly that
 * holds SplashActivity and polls with Phone.WaitFor until HomePage is among the shown pages and
 * MainActivity is the only activity left.
 */
using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using BribeRia.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>The app's start on the stand-in phone: the icon, the splash, the main activity, the first page.</summary>
    public class StartTests
    {
        [Fact]
        public void TappingTheIconOpensHomePageThroughSplashAndMainActivity()
        {
            var settings = DeviceSettings.Load();
            settings.Hosts.Clear();
            // A new Guid folder on every run stops files from an earlier boot from changing this
            // start.
            Phone.Boot(settings, Path.Combine(Path.GetTempPath(), "briberia-start-" + Guid.NewGuid().ToString("N"), "files"));

            Phone.TapAppIcon(typeof(SplashActivity).Assembly);

            // The start may take up to 30000 ms, and any crashes are joined into the failure
            // message so a failed wait shows why.
            Assert.True(Phone.WaitFor(() => PhonePlatform.ShownPages.OfType<HomePage>().Any(), 30000),
                "HomePage never appeared; crashes: " + string.Join("\n", Phone.Crashes));
            // A count of exactly one means the splash activity has left the stack and does not sit
            // under MainActivity.
            Assert.True(Phone.WaitFor(() => Phone.Activities.Count == 1 && Phone.CurrentActivity is MainActivity));
            Assert.Empty(Phone.Crashes);
        }

        [Fact]
        public void FirstStartAsksForThePermissionsAndOpensHomePageOnceAllowed()
        {
            var settings = DeviceSettings.Load();
            settings.Hosts.Clear();
            // An empty granted list makes this a first start, so the app has to ask before
            // HomePage can open.
            settings.PermissionsGranted = new System.Collections.Generic.List<string>();
            Phone.Boot(settings, Path.Combine(Path.GetTempPath(), "briberia-start-" + Guid.NewGuid().ToString("N"), "files"));

            Phone.TapAppIcon(typeof(SplashActivity).Assembly);

            Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title.StartsWith("Allow "))));
            // Only the first "Allow ..." dialog is answered, so one grant must be enough for the
            // start to go on.
            Phone.OpenDialogs.First(d => d.Title.StartsWith("Allow ")).Tap("Allow");
            Assert.True(Phone.WaitFor(() => PhonePlatform.ShownPages.OfType<HomePage>().Any(), 30000), "HomePage never appeared");
            Assert.True(Phone.WaitFor(() => Phone.Activities.Count == 1 && Phone.CurrentActivity is MainActivity));
        }
    }
}
