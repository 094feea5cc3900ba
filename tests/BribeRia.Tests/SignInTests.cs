/*
 * Exercises sign-in by number and SMS OTP, the silent sign-in on a later launch, the version and
 * OS gates, push registration and sign-out, each in a fresh AppSession against its own server.
 * Sessions are started, signed in and relaunched through AppSession. Results are read from the
 * server's state (its SMS outbox and its drivers), from the temp file the app writes for its
 * session, and from Phone's toasts, dialogs and crashes. SmsCount counts SMS messages in the
 * server outbox, which shows whether a flow sent an OTP.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.StandIn;
using BribeRia.ConfigurationClass;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>Sign in with number and OTP, silent sign-in on the next start, push registration, sign out: from the icon, against the server.</summary>
    public class SignInTests
    {
        static int SmsCount(AppSession app) => app.Server.State.Outbox.Count(m => m.Kind == "SMS");

        #region Login
        [Fact]
        public void NumberAndOtpSmsOpenTheSessionAndTheSchedule()
        {
            using (var app = AppSession.Start())
            {
                // The OTP is asked for off the main thread: the server holds its answer to the number check, then
                // the test takes the app's request slot (the shared ServiceOutput) before the OTP request can.
                var slot = ModelClasses.ServiceOutput.ServiceInstance;
                // Monitor.TryEnter succeeds only when no other thread holds the object, and the
                // immediate Exit leaves it free again, so false means the app's request currently
                // holds the slot.
                bool SlotFree() { if (!Monitor.TryEnter(slot)) return false; Monitor.Exit(slot); return true; }
                // Settling first means no request left over from the app's start still holds the
                // slot.
                AppSession.Settle();
                HomePage home;
                // While the test holds ServerGate the server cannot answer, so the number check
                // stays in flight while holding the slot; the spin waits, up to 10 s, until it has
                // taken it.
                lock (app.ServerGate)
                {
                    home = app.SubmitNumber(AppSession.ActiveDriver);
                    Assert.True(SpinWait.SpinUntil(() => !SlotFree(), 10000));
                }
                // lock(slot) blocks until the number check releases the slot. It then keeps the
                // OTP request waiting while the test checks that the OTP grid is shown and that
                // the main thread still runs a no-op within 3 s.
                lock (slot)
                {
                    Assert.True(SpinWait.SpinUntil(() => home.FindByName<StackLayout>("slGrids").IsVisible, 10000));
                    // Running the probe from a pool thread makes a blocked main thread show up as
                    // a timeout instead of a hang.
                    Assert.True(System.Threading.Tasks.Task.Run(() => Phone.RunOnMain(() => { })).Wait(3000), "the screen froze");
                }
                Phone.ReceiveSms(app.WaitForOtpSms(home, AppSession.ActiveDriver));
                app.WaitForPage<RideSchedule>();

                Assert.True(File.Exists(app.TempFile));
                Assert.Equal(AppSession.ActiveDriver, TempConfigDetails.Instance.MobileNumber);
                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == "OTP authenticated successfully.")));
                // The retrieved SMS reaches every registered receiver: still only one check, no error after it.
                Assert.False(Phone.WaitFor(() => PopupNavigation.PopupStack.Any(), 1000), "a pop-up after the sign-in");
                Assert.Empty(Phone.Crashes);
            }
        }

        [Fact]
        public void FormRefusesAnEmptyMalformedOrUnregisteredNumber()
        {
            using (var app = AppSession.Start())
            {
                // An empty number is refused inline on lbError, while a malformed or unregistered
                // number gets a pop-up; none of the three sends an SMS, and the number form stays
                // shown.
                var home = app.SubmitNumber("");
                Assert.True(Phone.WaitFor(() => AppSession.Named<Label>(home, "lbError").Text == "Enter the mobile number"));

                app.SubmitNumber("90000abc01");
                AppSession.Tap(AppSession.WaitForPopup("Invalid mobile number"), "OK");

                app.SubmitNumber(AppSession.InactiveDriver);
                AppSession.Tap(AppSession.WaitForPopup("not registered"), "OK");

                Assert.Equal(0, SmsCount(app));
                Assert.True(AppSession.IsShown(AppSession.Named<StackLayout>(home, "slMobNo")));
            }
        }

        [Fact]
        public void WrongOtpOffersChangeNumberAndRegenerate()
        {
            using (var app = AppSession.Start())
            {
                var home = app.SubmitNumber(AppSession.ActiveDriver);
                Phone.ReceiveSms(AppSession.WithWrongOtp(app.WaitForOtpSms(home, AppSession.ActiveDriver)));
                AppSession.Tap(AppSession.WaitForPopup("The SMS OTP is not matching"), "OK");
                // A wrong OTP leaves the buttons to change the number or regenerate the OTP.
                Assert.True(AppSession.IsShown(AppSession.Named<StackLayout>(home, "slButtons")));

                AppSession.Tap(home, "CHANGE MOBILE NUMBER");
                Assert.True(AppSession.IsShown(AppSession.Named<StackLayout>(home, "slMobNo")));
                // Changing the number also clears the entry.
                Assert.Equal("", AppSession.Named<Entry>(home, "txtMobNo").Text);

                app.SubmitNumber(AppSession.ActiveDriver);
                Phone.ReceiveSms(AppSession.WithWrongOtp(app.WaitForOtpSms(home, AppSession.ActiveDriver, 2)));
                AppSession.Tap(AppSession.WaitForPopup("The SMS OTP is not matching"), "OK");

                // Regenerating sends a new SMS whose correct OTP completes the sign-in.
                AppSession.Tap(home, "REGENERATE OTP");
                Phone.ReceiveSms(app.WaitForOtpSms(home, AppSession.ActiveDriver, 3));
                app.WaitForPage<RideSchedule>();
                Assert.True(File.Exists(app.TempFile));
            }
        }
        #endregion

        #region Silent sign-in
        [Fact]
        public void NextStartSignsInWithTheSessionOnFile()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();

                // The second launch reuses the session on file: the outbox still holds only the
                // first SMS, and the driver's name comes from the server.
                app.Launch();

                app.WaitForPage<RideSchedule>();
                Assert.Equal(1, SmsCount(app));
                Assert.Equal(app.Server.State.Drivers.First(d => d.MobileNo == AppSession.ActiveDriver).Name, ConfigurationHelper.driverName);
                // Location updates run: a new fix reaches the location service.
                Phone.SetLocation(12.95, 77.60);
                Assert.True(Phone.WaitFor(() => DependencyServicesHelper.GetCurrentLocation()?.Latitude == 12.95));
                Assert.Empty(PopupNavigation.PopupStack);
                Assert.Empty(Phone.Crashes);
            }
        }

        [Fact]
        public void SessionTheServerNoLongerKnowsBringsTheLoginForm()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                // After a server restart the stored session is unknown, so the launch ends at the
                // expiry pop-up and the number form instead of the schedule.
                app.RestartServer();

                app.Launch();

                AppSession.WaitForPopup("Session is expired");
                var home = AppSession.Shown<HomePage>();
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(home.FindByName<StackLayout>("slMobNo"))));
                Assert.Null(AppSession.Shown<RideSchedule>());
            }
        }

        [Fact]
        public void NextStartAppliesTheVersionAndOsGates()
        {
            // Newer app on the store, this one still above the minimum: the update may be skipped.
            using (var app = AppSession.Start(AppSession.Seed(s => { s["AppVersion"] = "2.0"; s["MinimumAppVersion"] = "0.9"; })))
            {
                app.SignIn();
                app.Launch();
                var home = app.WaitForPage<HomePage>();
                // The update panel can take a while to appear after launch, hence the 30 s limit.
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(home.FindByName<StackLayout>("updatePopup")), 30000));
                Assert.StartsWith("A New version", AppSession.Named<Label>(home, "lblUpdate").Text);
                AppSession.Tap(home, "SKIP");
                app.WaitForPage<RideSchedule>();
            }
            // Below the minimum: update only, to the store.
            using (var app = AppSession.Start(AppSession.Seed(s => { s["AppVersion"] = "2.0"; s["MinimumAppVersion"] = "1.5"; })))
            {
                app.SignIn();
                app.Launch();
                var home = app.WaitForPage<HomePage>();
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(home.FindByName<StackLayout>("updatePopup")), 30000));
                Assert.StartsWith("Your app version is out dated", AppSession.Named<Label>(home, "lblUpdate").Text);
                // Below the minimum there is no Skip, and UPDATE ends the app.
                Assert.False(AppSession.IsShown(AppSession.Named<Button>(home, "btnSkip")));
                AppSession.Tap(home, "UPDATE");
                Assert.True(Phone.WaitFor(() => Phone.AppKilled));
            }
            // An Android release below the server's minimum (5.0).
            using (var app = AppSession.Start())
            {
                app.SignIn();
                // The OS gate reads the device release, so the release and SDK are overridden for
                // the relaunch after a normal sign-in.
                app.Launch(d => { d.Os.Release = "4.4"; d.Os.Sdk = 19; });
                var home = app.WaitForPage<HomePage>();
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(home.FindByName<StackLayout>("updatePopup")), 30000));
                Assert.StartsWith("Your android version 4.4", AppSession.Named<Label>(home, "lblUpdate").Text);
            }
        }
        #endregion

        [Fact]
        public void SignInRegistersThePushTokenOnTheServer()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();

                // The token the app received must be the one the server stores for the signed-in
                // driver.
                Assert.True(Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == "Registered for Notifications.")));
                Assert.False(string.IsNullOrEmpty(BribeRia.Droid.MainActivity.CurrentInstanceToken));
                Assert.Equal(BribeRia.Droid.MainActivity.CurrentInstanceToken, app.Server.State.Drivers.First(d => d.MobileNo == AppSession.ActiveDriver).PushToken);
            }
        }

        [Fact]
        public void SignOutFromTheDrawerAsksFirstThenEndsTheSession()
        {
            using (var app = AppSession.Start())
            {
                var master = app.SignIn();
                var drawer = AppSession.Named<ListView>(master, "navigationDrawerList");
                // Setting SelectedItem on the main thread triggers the drawer's handling the way a
                // pick would; the entry is found by its title.
                void PickSignOut() => Phone.RunOnMain(() => drawer.SelectedItem = master.menuList.First(i => i.Title == "Sign Out"));

                PickSignOut();
                Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "Log Out !")));
                Phone.RunOnMain(() => Phone.OpenDialogs.First().Tap("Cancel"));
                // After Cancel the session stays: the temp file remains and the schedule is still
                // shown.
                Phone.WaitIdle();
                Assert.True(File.Exists(app.TempFile));
                Assert.NotNull(AppSession.Shown<RideSchedule>());

                PickSignOut();
                Assert.True(Phone.WaitFor(() => Phone.OpenDialogs.Any(d => d.Title == "Log Out !")));
                Phone.RunOnMain(() => Phone.OpenDialogs.First().Tap("Yes"));

                AppSession.WaitForPopup("Successfully logged out.");
                // Yes removes the temp file, so a later launch has no session to restore, and the
                // login page replaces the schedule.
                Assert.False(File.Exists(app.TempFile));
                Assert.NotNull(AppSession.Shown<HomePage>());
                Assert.Null(AppSession.Shown<RideSchedule>());
            }
        }
    }
}
