using System;
using System.Linq;
using Android.StandIn;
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
        const string Driver = AppSession.ActiveDriver;
        const double FacilityLat = 12.9352, FacilityLng = 77.6950;

        static bool Shown(Page page, string name) => AppSession.IsShown(page.FindByName<VisualElement>(name));
        static bool Toasted(string text) => Phone.WaitFor(() => Phone.Toasts.Any(t => t.Text == text));
        static bool Dialed(string number) => Phone.WaitFor(() => Phone.ExternalIntents.Any(i => i.Action == "android.intent.action.CALL" && i.Data.ToString() == "tel:" + number));
        static void Ok(string popupText) => AppSession.Tap(AppSession.WaitForPopup(popupText), "OK");

        /// <summary>Puts a trip in the given state on the server, as other phones and the desk would.</summary>
        static BribeRia.Server.TripRecord Trip(AppSession app, string trip, int status, bool boarded = false)
        {
            var t = app.Server.State.FindTrip(trip);
            t.Status = status;
            if (status >= 3) t.RideStart = DateTime.Now.AddMinutes(-20);
            foreach (var s in t.Stops.Where(_ => boarded)) { s.CheckIn = DateTime.Now.AddMinutes(-10); s.CheckOut = DateTime.Now; }
            return t;
        }

        #region Jobs, one each
        [Fact]
        public void ScheduleListsTheDayAndOpensANewTripAsARequest()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();
                Assert.True(Phone.WaitFor(() => AppSession.Field<Label>(app.WaitForPage<RideSchedule>(), "lblTotalRides").Text == "3"));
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
                Assert.True(Toasted("Registered for Notifications."));
                Assert.True(app.Server.State.AllocateTrip("100301", Driver));
                Phone.ReceivePush(app.Server.State.Outbox.Last(m => m.Kind == "PUSH").Data.ToDictionary(d => d.Key, d => d.Value));

                Assert.True(Phone.WaitFor(() => Phone.Notifications.Any(n => n.Title == "New trip : 100301 allocated!")));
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
                Assert.Equal(0, app.Server.State.FindTrip("100101").Status);
                AppSession.Tap(request.FindByName<StackLayout>("showAcceptoverlay"), "YES");

                Assert.Equal("100101", app.WaitForPage<TripDetails>().TripNo);
                Assert.Equal(1, app.Server.State.FindTrip("100101").Status);
                Assert.True(Toasted("Trip No: 100101 has been accepted successfully"));
                Assert.Empty(PopupNavigation.PopupStack);
            }
        }

        [Fact]
        public void StartAtTheFacilityStartsTheTrip()
        {
            using (var app = AppSession.Start())
            {
                Trip(app, "100101", 1);
                var details = app.OpenTrip<TripDetails>("100101");
                Phone.SetLocation(FacilityLat, FacilityLng);

                AppSession.Tap(details, "START TRIP");
                Assert.True(Phone.WaitFor(() => Shown(details, "slStartRide")));
                AppSession.Tap(details.FindByName<StackLayout>("slStartRide"), "START");

                app.WaitForPage<ProgressPage>();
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
                Assert.True(Phone.WaitFor(() => Rows().Contains("Yet to CHECK-IN")), Rows());
                Trip(app, "100101", 3, boarded: true);

                Phone.RunOnMain(() => ((IListViewController)list).SendRefreshing());
                Assert.True(Phone.WaitFor(() => !Rows().Contains("Yet to") && Rows().Contains("Checkout :")), Rows());

                foreach (var button in new[] { "CALL ESCORT", "CALL PICK-UP", "CALL DROP" }) AppSession.Tap(progress, button);
                Assert.True(Phone.WaitFor(() => Phone.ExternalIntents.Count(i => i.Data?.ToString() == "tel:9200000001") == 3));
            }
        }

        [Fact]
        public void EndRideAtTheFacilityEndsTheTrip()
        {
            using (var app = AppSession.Start())
            {
                Trip(app, "100101", 3, boarded: true);
                var progress = app.OpenTrip<ProgressPage>("100101");
                Phone.SetLocation(FacilityLat, FacilityLng);

                AppSession.Tap(progress, "END RIDE");
                AppSession.Answer("Trip is Completed", "END RIDE");

                Assert.True(Toasted("Trip No: 100101 has been ended successfully."));
                Assert.Equal(4, app.Server.State.FindTrip("100101").Status);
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
                AppSession.Answer("PANIC", "YES");

                Assert.True(Toasted("Panic alert is triggered. Associate care team will reach you shortly."));
                Assert.Contains("\"TripNumber\":\"100101\"", app.Server.State.Received.Single(p => p.Operation == "PanicAlert").Json);
            }
        }
        #endregion
    }
}
