/*
 * Handles Firebase instance-ID token refreshes: it reads the new token, stores it in
 * MainActivity's static CurrentInstanceToken, then hands it to SendRegistrationToServer.
 */
using Android.App;
using BribeRia.Droid;
using Firebase.Iid;

namespace BribeRia.Droid
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
	public class MyFirebaseIIDService : FirebaseInstanceIdService
	{
		const string TAG = "MyFirebaseIIDService";
		public override void OnTokenRefresh()
		{
			var refreshedToken = FirebaseInstanceId.Instance.Token;
			MainActivity.CurrentInstanceToken = refreshedToken;
			SendRegistrationToServer(refreshedToken);
		}
		void SendRegistrationToServer(string token)
		{
		}
	}
}
