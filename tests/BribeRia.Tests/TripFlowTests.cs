/*
 * Drives the driver's trip screens end to end, as the driver taps them. Each test starts an
 * AppSession and reshapes trip records on app.Server with the Trip helper. It then opens a page
 * through sign-in or app.OpenTrip, taps buttons by their text, and checks what the phone shows:
 * toasts, popups, notifications, dialed numbers and navigation intents. It also checks what the
 * server then holds. As the asserts show, a trip's status is 0 as a request, 1 once accepted, 3
 * once started, 4 once ended, 11 after a ride to facility and 12 after an all-no-show cancel.
 */
using System;
using System.Linq;
using Android.StandIn;
using BribeRia.ConfigurationClass;
using BribeRia.ModelClasses;
using BribeRia.XamlFiles;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>
    /// The trip flow from the schedule: ride request, trip details and start, progress, end, panic,
    /// and the new-trip push; against the server, as the driver taps.
    /// </summary>
    public class TripFlowTests
    {
        /// <summary>
        /// The signed-in driver's mobile: trips allocated to it show on its schedule, and the
        /// reject tests compare DriverMobile with it.
        /// </summary>
        const string Driver = AppSession.ActiveDriver;
        /// <summary>
        /// Phone.SetLocation is given this point, or a small offset from it, to put the phone at or
        /// near the facility.
        /// </summary>
        const double FacilityLat = 12.9352, FacilityLng = 77.6950;

        /// <summary>
        /// Looks the element up by its x:Name on the page and asks AppSession whether it is visible
        /// now; this does not wait.
        /// </summary>
        static bool Shown(Page page, string name) => AppSession.IsShown(page.FindByName<VisualElement>(name));
        /// <summary>
        /// Waits until a toast with exactly this text has appeared; the result is false if it never
        /// does.
        /// </summary>
        static bool Toasted(string text) => Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == text));
        /// <summary>
        /// Matches only a CALL intent whose data is exactly "tel:" plus the number, so a dial
        /// intent or another number does not count.
        /// </summary>
        static bool Dialed(string number) => Phone.WaitFor(() => Phone.ExternalIntents.Any(i => i.Action == "android.intent.action.CALL" && i.Data.ToString() == "tel:" + number));
        /// <summary>
        /// Waits for the popup that holds the text, then closes it with OK, so the page under it
        /// can take the next tap.
        /// </summary>
        static void Ok(string popupText) => AppSession.Tap(AppSession.WaitForPopup(popupText), "OK");

        /// <summary>Puts a trip in the given state on the server, as other phones and the desk would.</summary>
        static BribeRia.Server.TripRecord Trip(AppSession app, string trip, int status, bool boarded = false)
        {
            // The record is changed in place, so the next server call the app makes sees the new
            // state.
            var t = app.Server.State.FindTrip(trip);
            t.Status = status;
            // Only started statuses get a RideStart; a lower status leaves whatever RideStart the
            // record already had.
            if (status >= 3) t.RideStart = DateTime.Now.AddMinutes(-20);
            // The Where yields every stop when boarded is true and none otherwise. For example,
            // Trip(app, "100101", 3, boarded: true) sets RideStart 20 minutes back and gives each
            // stop a CheckIn 10 minutes back and a CheckOut of now. With boarded false, earlier
            // check-ins are kept, not cleared.
            foreach (var s in t.Stops.Where(_ => boarded)) { s.CheckIn = DateTime.Now.AddMinutes(-10); s.CheckOut = DateTime.Now; }
            // Returned so a caller can change more fields, such as DriverMobile or the stops.
            return t;
        }

        #region Jobs, one each
        [Fact]
        public void ScheduleListsTheDayAndOpensANewTripAsARequest()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                // The schedule count label must read 3, which is the day's seeded trips for this
                // driver.
                Assert.True(Phone.WaitFor(() => AppSession.Field<Label>(app.WaitForPage<RideSchedule>(), "lblTotalRides").Text == "3"));
                // signIn: false because the session is already signed in and on the schedule.
                var request = app.OpenTrip<RideRequest>("100101", signIn: false);

                Assert.Equal("100101", request.TripNo);
                Assert.Contains("3 Pick-up points", AppSession.Text(request));
            }
        }

        [Fact]
        public void NewTripPushNotifiesAndItsTapOpensTheTrip()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                // The registration toast is awaited first, so the push arrives after the app has
                // set up notifications.
                Assert.True(Toasted("Registered for Notifications."));
                Assert.True(app.Server.State.AllocateTrip("100301", Driver));
                // The push data is copied from the newest PUSH message the allocation put in the
                // server's outbox, then delivered to the phone.
                Phone.ReceivePush(app.Server.State.Outbox.Last(m => m.Kind == "PUSH").Data.ToDictionary(d => d.Key, d => d.Value));

                Assert.True(Phone.WaitFor(() => Phone.Notifications.Any(n => n.Title == "New trip : 100301 allocated!")));
                // Tapping the newest notification must route to RideRequest for the allocated
                // trip.
                Phone.Notifications.Last().Tap();

                Assert.Equal("100301", app.WaitForPage<RideRequest>().TripNo);
            }
        }

        [Fact]
        public void AcceptConfirmedOpensTheTripDetails()
        {
            using (var app = AppSession.Start())
            {
                var request = app.OpenTrip<RideRequest>("100101");
                AppSession.Tap(request, "ACCEPT");
                // The first ACCEPT tap only opens the confirmation overlay, so the server still
                // holds status 0.
                Assert.Equal(0, app.Server.State.FindTrip("100101").Status);
                AppSession.Tap(request.FindByName<StackLayout>("showAcceptoverlay"), "YES");

                Assert.Equal("100101", app.WaitForPage<TripDetails>().TripNo);
                Assert.Equal(1, app.Server.State.FindTrip("100101").Status);
                Assert.True(Toasted("Trip No: 100101 has been accepted successfully"));
                // No popup may be left stacked over the details page after the accept.
                Assert.Empty(PopupNavigation.PopupStack);
            }
        }

        [Fact]
        public void StartAtTheFacilityStartsTheTrip()
        {
            // The facility has no start radius of its own: the configured one (500 m) holds, about 110 m off its point.
            using (var app = AppSession.Start(AppSession.Seed(s => s["MasterLists"]["9"]["Rows"].AsArray().RemoveAt(0))))
            {
                // Status 1 is the accepted state that TripDetails starts from.
                Trip(app, "100101", 1);
                var details = app.OpenTrip<TripDetails>("100101");
                // The offset point lies inside the configured start radius, so the app must allow
                // the start.
                Phone.SetLocation(FacilityLat + 0.001, FacilityLng);

                // Starting takes two taps: START TRIP shows the slStartRide panel, and its START
                // sends the request.
                AppSession.Tap(details, "START TRIP");
                Assert.True(Phone.WaitFor(() => Shown(details, "slStartRide")));
                AppSession.Tap(details.FindByName<StackLayout>("slStartRide"), "START");

                app.WaitForPage<ProgressPage>();
                // Status 3 is the started state, the same value the Trip helper uses for trips in
                // progress.
                Assert.Equal(3, app.Server.State.FindTrip("100101").Status);
                Assert.True(Toasted("Trip No: 100101 has started successfully."));
            }
        }

        [Fact]
        public void ProgressRefreshesItsRowsAndCallsTheTripsNumber()
        {
            using (var app = AppSession.Start())
            {
                Trip(app, "100101", 3);
                var progress = app.OpenTrip<ProgressPage>("100101");
                var list = progress.FindByName<ListView>("lstProgress");
                string Rows() => string.Join(" ", AppSession.Rows(list).Select(AppSession.Text));
                // Before any stop is boarded, the rows show the not-yet-checked-in text; Rows() is
                // also the failure message.
                Assert.True(Phone.WaitFor(() => Rows().Contains("Yet to CHECK-IN")), Rows());
                // The server now has every stop checked in and out, but the list changes only
                // after a refresh.
                Trip(app, "100101", 3, boarded: true);

                // SendRefreshing runs on the main thread to act like a pull-to-refresh, which
                // makes the page fetch the trip again.
                Phone.RunOnMain(() => ((IListViewController)list).SendRefreshing());
                // No row may still say "Yet to", and the checkout text must appear.
                Assert.True(Phone.WaitFor(() => !Rows().Contains("Yet to") && Rows().Contains("Checkout :")), Rows());

                foreach (var button in new[] { "CALL ESCORT", "CALL PICK-UP", "CALL DROP" }) AppSession.Tap(progress, button);
                // All three buttons dial the same number here, so a count of three means each
                // button dialed once.
                Assert.True(Phone.WaitFor(() => Phone.ExternalIntents.Count(i => i.Data?.ToString() == "tel:9200000001") == 3));
            }
        }

        [Fact]
        public void EndRideAtTheFacilityEndsTheTrip()
        {
            using (var app = AppSession.Start())
            {
                // The trip is started with every stop boarded, which is the state where END RIDE
                // is allowed.
                Trip(app, "100101", 3, boarded: true);
                var progress = app.OpenTrip<ProgressPage>("100101");
                // The phone is put exactly on the facility point, so the end-point check passes.
                Phone.SetLocation(FacilityLat, FacilityLng);

                AppSession.Tap(progress, "END RIDE");
                // AppSession.Answer chooses the END RIDE button on the "Trip is Completed" alert;
                // the trip ends only after that choice.
                AppSession.Answer("Trip is Completed", "END RIDE");

                Assert.True(Toasted("Trip No: 100101 has been ended successfully."));
                Assert.Equal(4, app.Server.State.FindTrip("100101").Status);
                // After the end, the app returns to the schedule.
                app.WaitForPage<RideSchedule>();
            }
        }

        [Fact]
        public void PanicConfirmedAlertsTheServer()
        {
            using (var app = AppSession.Start())
            {
                Trip(app, "100101", 3);
                var progress = app.OpenTrip<ProgressPage>("100101");

                AppSession.Tap(progress, "PANIC");
                // The YES on the PANIC alert is what sends the alert; tapping PANIC alone sends
                // nothing.
                AppSession.Answer("PANIC", "YES");

                Assert.True(Toasted("Panic alert is triggered. Associate care team will reach you shortly."));
                // Single also checks that exactly one PanicAlert call reached the server.
                Assert.Contains("\"TripNumber\":\"100101\"", app.Server.State.Received.Single(p => p.Operation == "PanicAlert").Json);
            }
        }
        #endregion

        #region Schedule
        [Fact]
        public void ScheduleFollowsTheDateAndRefreshAndRoutesEachStatus()
        {
            using (var app = AppSession.Start())
            {
                // 100102 is made accepted before sign-in, so the first schedule load already shows
                // it as Accepted.
                Trip(app, "100102", 1);
                app.SignIn();
                var schedule = app.WaitForPage<RideSchedule>();
                var list = AppSession.Field<ListView>(schedule, "lstSheduled");
                var picker = AppSession.Field<DatePicker>(schedule, "RideDate");
                var empty = AppSession.Field<StackLayout>(schedule, "slNoRides");
                // Reads the list's templated items on the main thread and returns the card bound
                // to that trip number, or null while it is not listed.
                TripDetailsViewModel Card(string trip) => Phone.RunOnMain(() => list.TemplatedItems.Select(c => c.BindingContext).OfType<TripDetailsViewModel>().FirstOrDefault(t => t.TripNumber == trip));
                Assert.True(Phone.WaitFor(() => Card("100103") != null));
                // Each status maps to a label and a colour: completed, accepted and new trips are
                // checked here.
                Assert.Equal(new[] { "Completed", "#0033a0" }, new[] { Card("100103").ScheduleType, Card("100103").ScheduleTypeColor });
                Assert.Equal(new[] { "Accepted", "#00B140" }, new[] { Card("100102").ScheduleType, Card("100102").ScheduleTypeColor });
                Assert.Equal(new[] { "Scheduled", "#C800A1" }, new[] { Card("100101").ScheduleType, Card("100101").ScheduleTypeColor });

                // A finished trip without a GPS distance: its icon says why.
                AppSession.TapImage(AppSession.Rows(list).First(r => Phone.RunOnMain(() => r.BindingContext) == Card("100103")), "info.png");
                Ok("Distance is currently not available");

                // Two days back has no trips, so the empty panel shows.
                Phone.RunOnMain(() => picker.Date = DateTime.Today.AddDays(-2));
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(empty)));
                // The next day lists 100104, and the empty panel hides.
                Phone.RunOnMain(() => picker.Date = DateTime.Today.AddDays(1));
                Assert.True(Phone.WaitFor(() => Card("100104") != null && !AppSession.IsShown(empty)));
                // A back end too slow to answer: the day's load ends with the app's timeout, its exception log too,
                // and no other day's trips stay listed.
                ConfigurationHelper.AppTimeout = 1000;
                // While ServerGate is held, the server gives no answer, so the date change can
                // only end by the app's timeout.
                lock (app.ServerGate)
                {
                    Phone.RunOnMain(() => picker.Date = DateTime.Today.AddDays(-1));
                    // The list must be empty as well, so rows from the day shown before do not
                    // stay.
                    Assert.True(Phone.WaitFor(() => AppSession.IsShown(empty) && AppSession.Rows(list).Count == 0, 8000));
                }
                // The long timeout comes back only after the lock is released, so the later calls
                // can finish.
                ConfigurationHelper.AppTimeout = 60000;

                Phone.RunOnMain(() => picker.Date = DateTime.Today);
                Assert.True(app.Server.State.AllocateTrip("100301", Driver));
                Phone.RunOnMain(() => ((IListViewController)list).SendRefreshing());
                // Four rows means the three seeded trips plus the one just allocated, and the
                // refresh spinner must have stopped.
                Assert.True(Phone.WaitFor(() => Card("100301") != null && AppSession.Rows(list).Count == 4 && !list.IsRefreshing));

                app.OpenTrip<TripDetails>("100102", signIn: false);
                // The pop back to the schedule must settle before WaitIdle returns, so the next
                // trip opens from the root.
                Phone.RunOnMain(() => schedule.Navigation.PopToRootAsync());
                Phone.WaitIdle();
                var finished = app.OpenTrip<ProgressPage>("100103", signIn: false);
                // A completed trip opens on the progress page without its end-ride control.
                Assert.False(Shown(finished, "IsEndRide"));
            }
        }
        #endregion

        #region Ride request
        [Fact]
        public void RejectNeedsAReasonOthersNeedsItsTextAndTheServerMayRefuse()
        {
            using (var app = AppSession.Start())
            {
                var request = app.OpenTrip<RideRequest>("100101");
                var group = request.FindByName<BindableRadioGroup>("MyRadiouGroup");
                var error = request.FindByName<Label>("lblerror");
                var confirm = request.FindByName<StackLayout>("showrejectoverlay");
                // Clicks the native control through its renderer, so the radio group takes the
                // choice as a real tap.
                void Pick(string reason) => Phone.RunOnMain(() => ((BribeRia.Droid.RadioButtonRenderer)Xamarin.Forms.Platform.Android.PhonePlatform.GetRenderer(group.Items.First(b => b.Text == reason))).Control.PerformClick());

                AppSession.Tap(request, "REJECT");
                // The overlay offers four reasons.
                Assert.True(Phone.WaitFor(() => Phone.RunOnMain(() => group.Items.Count) == 4 && Shown(request, "overlay")));
                // Submitting with no reason chosen shows the error label instead of sending
                // anything.
                AppSession.Tap(request, "SUBMIT");
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(error) && error.Text == "*Please provide reason"));
                Pick("Others");
                // Choosing Others shows the free-text box, and an empty text keeps the error
                // shown.
                Assert.True(Shown(request, "txtReason"));
                AppSession.Tap(request, "SUBMIT");
                Assert.True(AppSession.IsShown(error));
                AppSession.Tap(request, "CLOSE");
                // Offline, Submit says so and closes the reasons; back online, Reject opens them again.
                AppSession.Tap(request, "REJECT");
                Assert.True(Phone.WaitFor(() => Shown(request, "overlay")));
                Pick("Vehicle breakdown");
                // With the network off, SUBMIT only shows the failure toast and closes the
                // reasons, so REJECT must be tapped again.
                Phone.SetNetwork(false);
                AppSession.Tap(request, "SUBMIT");
                Assert.True(Toasted("Your Network connection failed to connect"));
                Phone.SetNetwork(true);

                AppSession.Tap(request, "REJECT");
                Assert.True(Phone.WaitFor(() => Shown(request, "overlay")));
                Pick("Vehicle breakdown");
                AppSession.Tap(request, "SUBMIT");
                // A valid reason leads to the confirmation overlay, and its YES makes the server
                // call.
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(confirm)));
                // Meanwhile the desk gave the trip to another cab after this driver's earlier reject.
                var trip = app.Server.State.FindTrip("100101");
                trip.DriverMobile = "9000000002";
                trip.RejectedBy.Add(Driver);
                AppSession.Tap(confirm, "YES");
                // The server refuses with Already Rejected because the trip now belongs to another
                // mobile and lists this driver among its rejecters.
                Ok("Already Rejected");

                // The trip is given back to this driver, so the second reject goes through.
                trip.DriverMobile = Driver;
                AppSession.Tap(request, "REJECT");
                Assert.True(Phone.WaitFor(() => Shown(request, "overlay")));
                Pick("Vehicle breakdown");
                AppSession.Tap(request, "SUBMIT");
                Assert.True(Phone.WaitFor(() => AppSession.IsShown(confirm)));
                AppSession.Tap(confirm, "YES");
                Ok("Trip rejected successfully.");
                // A rejected trip no longer has a driver on the server.
                Assert.Null(trip.DriverMobile);
            }
        }

        [Fact]
        public void RequestRefusesALateRejectAndAnAcceptTheServerRefuses()
        {
            using (var app = AppSession.Start())
            {
                // Starts in about 17 minutes: inside the 30-minute reject window.
                app.Server.State.FindTrip("100101").ShiftTime = DateTime.Now.AddMinutes(40);
                var request = app.OpenTrip<RideRequest>("100101");
                AppSession.Tap(request, "REJECT");
                // The reject is stopped on the phone by the 30-minute limit.
                Ok("You have exceeded the time limit of 30 Mins to reject the trip.");
                // No reject reached the server, so RejectedBy stays empty.
                Assert.Null(app.Server.State.Trips.First(t => t.TripNumber == "100101").RejectedBy.FirstOrDefault());

                void Accept(string refusal)
                {
                    AppSession.Tap(request, "ACCEPT");
                    AppSession.Tap(request.FindByName<StackLayout>("showAcceptoverlay"), "YES");
                    Ok(refusal);
                }
                // Status 1 makes the server answer the accept with "Already accepted this trip".
                Trip(app, "100101", 1);
                Accept("Already accepted this trip");
                var trip = Trip(app, "100101", 0);
                // Back at status 0 but held by another mobile, the trip is refused as allocated to
                // a different cab.
                trip.DriverMobile = "9000000002";
                Accept("Trip is allocated to different cab");
                // Neither refused accept may have opened TripDetails.
                Assert.Null(AppSession.Shown<TripDetails>());
            }
        }
        #endregion

        #region Trip details
        [Fact]
        public void StartIsRefusedAwayFromTheStartPointAndTheRowsCallAndNavigate()
        {
            using (var app = AppSession.Start())
            {
                Trip(app, "100101", 1);
                var details = app.OpenTrip<TripDetails>("100101");

                // The phone is not moved near the start point in this test, so START TRIP shows
                // the refusal panel instead of slStartRide.
                AppSession.Tap(details, "START TRIP");
                Assert.True(Phone.WaitFor(() => Shown(details, "slNoStartRide")));
                Assert.False(Shown(details, "slStartRide"));
                Assert.Equal("Trip can't be started", details.FindByName<Label>("lblTripCantStart").Text);
                AppSession.TapView(details.FindByName<Image>("gotonavi"));
                // The navigation icon in the refusal panel sends a google.navigation intent for
                // the trip's start point.
                Assert.True(Phone.WaitFor(() => Phone.ExternalIntents.Any(i => i.Data?.ToString() == "google.navigation:q=12.9784,77.6408")));
                AppSession.Tap(details.FindByName<StackLayout>("slNoStartRide"), "CLOSE");
                // Closing the panel leaves the trip accepted on the server.
                Assert.Equal(1, app.Server.State.FindTrip("100101").Status);

                // The second associate row is used; its call icon dials that associate's number.
                var row = AppSession.Rows(details.FindByName<ListView>("lvAssociates"))[1];
                AppSession.TapImage(row, "call.png");
                Assert.True(Dialed("9200000001"));
                // The first view in the row that has a tap gesture and is not an image opens the
                // associate's popup.
                AppSession.TapView(Phone.RunOnMain(() => AppSession.Descendants(row).OfType<View>().First(v => v.GestureRecognizers.Count > 0 && !(v is Image))));
                var popup = AppSession.WaitForPopup("Rahul Verma");
                // The popup's arrow sends a google.navigation intent for that associate, and the
                // popup then closes.
                AppSession.TapImage(popup, "arrow1.png");
                Assert.True(Phone.WaitFor(() => Phone.ExternalIntents.Any(i => i.Data?.ToString() == "google.navigation:q=12.961,77.6387")));
                Assert.True(Phone.WaitFor(() => !PopupNavigation.PopupStack.Any()));
            }
        }
        #endregion

        #region End ride, cancel, ride back, panic off
        [Fact]
        public void EndIsRefusedAwayFromTheEndPointAllNoShowCancelsAndADropRidesBack()
        {
            using (var app = AppSession.Start())
            {
                // 100101 has every stop boarded, and 100102 is started with none boarded, for the
                // drop at the end of this test.
                Trip(app, "100101", 3, boarded: true);
                Trip(app, "100102", 3);
                var progress = app.OpenTrip<ProgressPage>("100101");
                AppSession.Tap(progress, "END RIDE");
                // Away from the end point, END RIDE only shows the refusal, and the status stays
                // 3.
                Ok("Trip can't be ended");
                Assert.Equal(3, app.Server.State.FindTrip("100101").Status);

                // Each check-in and check-out is cleared by hand, because the Trip helper never
                // clears them, and every stop is marked as a no-show.
                foreach (var s in Trip(app, "100101", 3).Stops) { s.CheckIn = s.CheckOut = null; s.NoShow = DateTime.Now; }
                Phone.RunOnMain(() => ((IListViewController)progress.FindByName<ListView>("lstProgress")).SendRefreshing());
                // After the refresh, every row must show NO SHOW before END RIDE is tried again.
                Assert.True(Phone.WaitFor(() => AppSession.Rows(progress.FindByName<ListView>("lstProgress")).All(r => AppSession.Text(r).Contains("NO SHOW"))));
                AppSession.Tap(progress, "END RIDE");
                // With all stops no-show, END RIDE asks to cancel, and YES makes the server mark
                // the trip 12.
                AppSession.Answer("All associates marked NO-SHOW", "YES");
                Assert.True(Toasted("Trip No: 100101 has been cancelled successfully"));
                Assert.Equal(12, app.Server.State.FindTrip("100101").Status);

                app.WaitForPage<RideSchedule>();
                var drop = app.OpenTrip<ProgressPage>("100102", signIn: false);
                // On 100102, RIDE TO FACILITY is confirmed with YES, and the server marks the trip
                // 11.
                AppSession.Tap(drop, "RIDE TO FACILITY");
                AppSession.Answer("Do you want RIDE TO FACILITY?", "YES");
                Assert.True(Toasted("Trip No: 100102 has been routed to facility successfully."));
                Assert.Equal(11, app.Server.State.FindTrip("100102").Status);
            }
        }

        [Fact]
        public void PanicDisabledTellsHowToRaiseItBySms()
        {
            // The seeded config changes key "75" to false before the app starts.
            using (var app = AppSession.Start(AppSession.Seed(s => s["Config"].AsArray().First(c => (string)c["Key"] == "75")["Value"] = "false")))
            {
                Trip(app, "100101", 3);
                var progress = app.OpenTrip<ProgressPage>("100101");

                AppSession.Tap(progress, "PANIC");

                // With this seed, PANIC answers with the SMS instruction instead of an alert.
                Ok("Please send SMS 'PANIC' to 1800300300");
                // No PanicAlert call may reach the server in this case.
                Assert.DoesNotContain(app.Server.State.Received, p => p.Operation == "PanicAlert");
            }
        }
        #endregion
    }
}
