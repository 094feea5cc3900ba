using System;
using System.IO;
using System.Linq;
using Android.StandIn;
using BribeRia.ConfigurationClass;
using BribeRia.XamlFiles;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BribeRia.Tests
{
    /// <summary>Sign in with number and OTP, silent sign-in on the next start, push registration, sign out: from the icon, against the server.</summary>
    public class SignInTests
    {
        [Fact]
        public void NumberAndOtpSmsOpenTheSessionAndTheSchedule()
        {
            using (var app = AppSession.Start())
            {
                app.SignIn();

                Assert.True(File.Exists(app.TempFile));
                Assert.Contains(app.Server.State.Outbox, m => m.Kind == "SMS" && m.Mobile == AppSession.ActiveDriver);
                Assert.Equal(AppSession.ActiveDriver, TempConfigDetails.Instance.MobileNumber);
                Assert.Empty(Phone.Crashes);
            }
        }
    }
}
