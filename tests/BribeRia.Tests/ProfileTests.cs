/*
 * Exercises the profile page, the device specifications page and the dial actions by driving the
 * running app through AppSession, then reading results from Phone's recorded intents, toasts,
 * dialogs and crashes. Each test signs in and reaches a page by picking a drawer entry. It then
 * either edits server state directly or restarts the server to see how the page reacts. View trees
 * are read and changed only inside Phone.RunOnMain, and most checks poll with Phone.WaitFor
 * because pages fill asynchronously.
 */
using System.Linq;
using System.Threading;
using Android.StandIn;
using BribeRia.ConfigurationClass;
using BribeRia.Droid;
using BribeRia.XamlFiles;
using Xamarin.Forms;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>Profile, Specifications and the calls, from the drawer and the pages, against the server.</summary>
    public class ProfileTests
    {
        /// <summary>
        /// Counts CALL intents for exactly this number across the whole session, so later checks
        /// compare against a running total rather than a fresh count.
        /// </summary>
        static int Calls(string number) =>
            Phone.ExternalIntents.Count(i => i.Action == "android.intent.action.CALL" && i.Data.ToString() == "tel:" + number);

        /// <summary>
        /// The back control is the page's first toolbar item; activating it on the main thread is
        /// what a tap on it does.
        /// </summary>
        static void TapBack(Page page) => Phone.RunOnMain(() => ((IMenuItemController)page.ToolbarItems[0]).Activate());

        #region Profile
        [Fact]
        public void ProfileFromTheDrawerShowsTheDriverRefreshesAndGoesBack()
        {
            using (var app = AppSession.Start())
            {
                AppSession.Pick(app.SignIn(), "Profile");
                var profile = app.WaitForPage<Profile>();
                // The first ListView under the page holds the single profile row that the later
                // asserts read.
                var list = Phone.RunOnMain(() => AppSession.Descendants(profile).OfType<ListView>().First());
                Assert.True(Phone.WaitFor(() => list.TemplatedItems.Count == 1));
                var row = AppSession.ShownText(AppSession.Row(list, 0));
                foreach (var value in new[] { "Vehicle Number | KA01AB1234", "Driver Name | Ravi Kumar", "Driver ID | 501", "License No | KA0120150012345",
                    "Badge Number | BD-7781", "Driver License Expiry | 2031-03-14", "Vendor Name | City Cabs", "Driver Badge Expiry | 2027-12-31", "Type | Driver And Owner" })
                    Assert.Contains(value, row);
                // The owner flag maps to only one type text, so the other text must be absent.
                Assert.DoesNotContain("Driver Only", row);

                // Pull to refresh reads the profile again.
                var driver = app.Server.State.Drivers.First(d => d.MobileNo == AppSession.ActiveDriver);
                // Editing the server's driver after the first load means the page can only show
                // the new vendor by reading the profile again.
                driver.VendorName = "Metro Fleet";
                driver.IsOwner = false;
                Phone.RunOnMain(() => list.BeginRefresh());
                // Waiting for the new vendor as well as for refreshing to end keeps the row read
                // below from catching the old content.
                Assert.True(Phone.WaitFor(() => !list.IsRefreshing && list.TemplatedItems.Count == 1
                    && AppSession.ShownText(((ViewCell)list.TemplatedItems[0]).View).Contains("Vendor Name | Metro Fleet")));
                row = AppSession.ShownText(AppSession.Row(list, 0));
                // IsOwner set to false now shows as Driver Only.
                Assert.Contains("Type | Driver Only", row);
                Assert.DoesNotContain("Driver And Owner", row);

                TapBack(profile);
                app.WaitForPage<RideSchedule>();
                Assert.Null(AppSession.Shown<Profile>());
                Assert.Empty(Phone.Crashes);
            }
        }

        [Fact]
        public void ProfileWithASessionTheServerRefusesBringsTheLoginForm()
        {
            using (var app = AppSession.Start())
            {
                var master = app.SignIn();
                // Restarting the server after sign-in leaves the app holding a session the server
                // refuses, so opening Profile raises the expiry pop-up and the number entry form
                // comes back.
                app.RestartServer();

                AppSession.Pick(master, "Profile");

                AppSession.WaitForPopup("Session is expired");
                var home = AppSession.Shown<HomePage>();
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(home.FindByName<StackLayout>("slMobNo"))));
            }
        }
        #endregion

        #region Specifications
        [Fact]
        public void SpecificationsShowTheDeviceAndResetAGpsOnlyAfterOk()
        {
            // The device starts with background data off, which the page must show as Disabled.
            using (var app = AppSession.Start(device: d => d.BackgroundData = false))
            {
                AppSession.Pick(app.SignIn(), "Specifications");
                var specs = app.WaitForPage<Specifics>();
                var row = AppSession.ShownText(AppSession.Row(AppSession.Named<ListView>(specs, "lstSpecifics"), 0));
                Assert.Contains("MODEL : Pixel 3", row);
                Assert.StartsWith("Device Specifications | 9", row);
                Assert.Contains("Network Name | Airtel-LTE", row);
                Assert.Contains("Background Data | Disabled", row);
                Assert.Contains("App Version | 1.0", row);

                // A stale fix: Cancel keeps it, Ok resets the location service and a fresh fix replaces it.
                var stale = new Android.Locations.Location("gps") { Latitude = 1, Longitude = 1, Accuracy = 5 };
                Phone.RunOnMain(() => LocService.currentLocation = stale);
                // Opens the reset dialog from the page and answers it with the given button on the
                // main thread.
                void AnswerReset(string button)
                {
                    AppSession.Tap(specs, "Press to Reset A-GPS");
                    Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "Reset A-GPS Data")));
                    Phone.RunOnMain(() => Phone.OpenDialogs.First().Tap(button));
                }
                AnswerReset("Cancel");
                // WaitIdle lets any work started by Cancel finish first, so Assert.Same can show
                // that the very same stale object is still the current fix.
                Phone.WaitIdle();
                Assert.Same(stale, LocService.currentLocation);
                Assert.DoesNotContain(Phone.Toasts, t => t.Text == "Reset done successfully");

                AnswerReset("Ok");
                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == "Reset done successfully")));
                // After Ok the stale fix at 1,1 is replaced by one at the phone's configured
                // location.
                Assert.True(Phone.WaitFor(() => LocService.currentLocation != null && LocService.currentLocation.Latitude == Phone.Settings.Location.Latitude));

                TapBack(specs);
                app.WaitForPage<RideSchedule>();
                Assert.Null(AppSession.Shown<Specifics>());
            }
        }
        #endregion

        #region Calls
        [Fact]
        public void IvrAndEscortCallsDialOnceForADoubleTap()
        {
            using (var app = AppSession.Start())
            {
                // The IVR from the drawer: two taps inside 500 ms dial once; a later tap dials again.
                var master = app.SignIn("9000000002");
                var tollfree = AppSession.Named<Label>(master, "lbltollfree");
                Assert.Equal("1800200200", tollfree.Text);
                AppSession.TapFirst(tollfree.Parent);
                AppSession.TapFirst(tollfree.Parent);
                Assert.True(Phone.WaitFor(() => Calls("1800200200") == 1));
                // 600 ms is past the 500 ms window, so a count still at 1 shows the second tap was
                // dropped rather than delayed; the third tap after it must dial again.
                Thread.Sleep(600);
                Assert.Equal(1, Calls("1800200200"));
                AppSession.TapFirst(tollfree.Parent);
                Assert.True(Phone.WaitFor(() => Calls("1800200200") == 2));

                // The escort of the accepted trip 100201, from its trip details.
                var schedule = AppSession.Shown<RideSchedule>();
                var trips = Phone.RunOnMain(() => AppSession.Descendants(schedule).OfType<ListView>().First());
                Assert.True(Phone.WaitFor(() => trips.TemplatedItems.Count > 0));
                AppSession.TapFirst(AppSession.Row(trips, 0));
                var details = app.WaitForPage<TripDetails>();
                var associates = AppSession.Named<ListView>(details, "lvAssociates");
                Assert.True(Phone.WaitFor(() => associates.TemplatedItems.Count > 0));
                // The call action is the first Image in the associate's row that carries a gesture
                // recognizer.
                var call = Phone.RunOnMain(() => AppSession.Descendants(AppSession.Row(associates, 0)).OfType<Image>().First(i => i.GestureRecognizers.Any()));
                AppSession.TapFirst(call);
                AppSession.TapFirst(call);
                // The failure message lists the recorded intents and toasts to show what the taps
                // did instead.
                Assert.True(Phone.WaitFor(() => Calls("9200000002") == 1), string.Join(", ", Phone.ExternalIntents) + " / " + string.Join(", ", Phone.Toasts));
                Assert.Equal(1, Phone.Toasts.Count(t => t.Text == "Calling to Escort..."));
                Assert.Empty(Phone.Crashes);
            }
        }

        /// <summary>
        /// IVR_Num is static and is cleared before the app starts, so the login page has no number
        /// to dial: a tap must give the toast and no CALL intent of any kind.
        /// </summary>
        [Fact]
        public void IvrWithoutANumberSaysSoAndDoesNotDial()
        {
            // A new install: no configuration yet, so the login page has no IVR number.
            ConfigurationHelper.IVR_Num = string.Empty;
            using (var app = AppSession.Start())
            {
                var home = app.WaitForPage<HomePage>();
                AppSession.TapFirst(AppSession.Named<Label>(home, "lbltollfree").Parent);

                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == "No contact details available")));
                Assert.DoesNotContain(Phone.ExternalIntents, i => i.Action == "android.intent.action.CALL");
            }
        }
        #endregion
    }
}
