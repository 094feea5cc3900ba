/*
 * Receives Firebase push messages and turns data messages into a high-priority trip notification
 * whose tap opens SplashActivity, with the message fields as extras. OnMessageReceived only logs
 * notification payloads and routes data payloads to SendNotification. SendNotification builds the
 * intent, the pending intent, the inbox style and the channel, then posts the notification under a
 * random id from RandomInteger. Anything that throws while building is passed to
 * HttpHelper.ExceptionLogService on a background task.
 */
using System;
using System.Security.Cryptography;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Util;
using Android.Support.V4.App;
using BribeRia;
using BribeRia.Droid;
using Firebase.Messaging;

namespace BribeRia.Droid
{
	[Service]
	[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
	class MyFirebaseMessagingService : FirebaseMessagingService
	{
		const string TAG = "MyFirebaseMsgService";
		NotificationCompat.Builder notificationBuilder;
		public override void OnMessageReceived(RemoteMessage message)
		{
			Log.Debug(TAG, "From: " + message.From);
			if (message.GetNotification() != null)
			{
				//THIS WILL EXECUTE WHEN THE PUSH NOTIFICATION SENT BY FIREBASE CONSOLE
				var body = message.GetNotification().Body;
				Log.Debug(TAG, "Notification Message Body: " + body);
			}
			else
			{
				//THIS WILL EXECUTE WHEN THE PUSH NOTIFICATION SENT BY BACKEND
				if (message.Data.Count > 0)
				{
					// Trip messages must also carry "Message", "source" and "destination", and
					// plain ones "Message". A missing key makes the indexer throw
					// KeyNotFoundException here, outside SendNotification's try block.
					if (message.Data.ContainsKey("tripno") && message.Data.ContainsKey("vehicleno"))
					{
						SendNotification(message.Data["Message"], message.From, message.Data["tripno"], message.Data["vehicleno"], message.Data["source"], message.Data["destination"]);
					}
					else
						SendNotification(message.Data["Message"], message.From);
				}
			}
		}

		void SendNotification(string messageBody, string messageFrom, string tripnumber = null, string vehiclenumber = null, string source = null, string destination = null)
		{
			//THIS METHOD WILL OPEN THE ANDROID NOTIFICATION ,WHEN YOU RECEIVE THE PUSH NOTIFICATION
			try
			{
				var requestCode = 0;
				// RandomInteger(0, 9999) yields 0 to 9998, so codes range from 1000 to 10998. The
				// code serves both as the pending intent's request code and as the notification
				// id, so each notification keeps its own intent.
				requestCode = RandomInteger(0, 9999) + 1000;

				var intent = new Intent(this, typeof(SplashActivity));
				intent.PutExtra("From", messageFrom);
				intent.PutExtra("Message", messageBody);
				if (tripnumber != null)
					intent.PutExtra("tripnumber", tripnumber);
				if (vehiclenumber != null)
					intent.PutExtra("vehiclenumber", vehiclenumber);
				if (source != null)
					intent.PutExtra("source", source);
				if (destination != null)
					intent.PutExtra("destination", destination);
				// With ClearTop, activities above an existing SplashActivity in the task are
				// closed rather than another copy being stacked on top.
				intent.AddFlags(ActivityFlags.ClearTop);

				var pendingIntent = PendingIntent.GetActivity(this, requestCode, intent, PendingIntentFlags.Immutable);

				var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);

				// Null trip fields concatenate as empty strings, so a plain message gets the title
				// "New trip :  allocated!" and empty Source and Destination lines.
				string title = "New trip : " + tripnumber + " allocated!";

				NotificationCompat.InboxStyle inboxStyle = new NotificationCompat.InboxStyle();
				inboxStyle.AddLine("--------------------------------------------");
				inboxStyle.AddLine("Source: " + source);
				inboxStyle.AddLine("Destination: " + destination);
				inboxStyle.SetSummaryText("Click to Accept or Reject");

				// The builder and the channel created below share this id. Channels exist only
				// from Android 8 (API 26), hence the version check.
				string NOTIFICATION_CHANNEL_ID = "channel-01";
				string channelName = "Trip Allocation Notification";

				notificationBuilder = new NotificationCompat.Builder(this)
						.SetSmallIcon(Resource.Drawable.allerex)
						.SetContentTitle(title)
						.SetContentText("Source : " + source + " , \n\r Destination : " + destination)
						.SetAutoCancel(true)
						.SetColor(2131230823)
						.SetStyle(inboxStyle)
						.SetVisibility((int)NotificationVisibility.Public)
						.SetVibrate(new long[] { 100, 250, 100, 250, 100, 250 })
						.SetContentIntent(pendingIntent)
						.SetPriority(Convert.ToInt32(NotificationPriority.High))
						.SetCategory(Notification.CategoryCall)
						.SetChannelId(NOTIFICATION_CHANNEL_ID)
						.SetDefaults((int)(NotificationDefaults.All));

				if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				{
					NotificationChannel notificationChannel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, channelName, NotificationImportance.High);
					notificationChannel.EnableLights(true);
					notificationChannel.LightColor = (int)Color.Blue;
					notificationChannel.EnableVibration(true);
					notificationChannel.SetVibrationPattern(new long[] { 100, 200, 300, 400, 500, 400, 300, 200, 400 });
					// The full-screen intent is attached only while the user has notifications
					// enabled for the app.
					if (notificationManager.AreNotificationsEnabled())
					{
						notificationBuilder.SetFullScreenIntent(pendingIntent, true);
					}
					else
					{
						notificationBuilder.SetFullScreenIntent(null, true);
					}
					notificationManager.CreateNotificationChannel(notificationChannel);
				}
				else
				{
					notificationBuilder.SetFullScreenIntent(pendingIntent, true);
				}
				notificationManager.Notify(requestCode, notificationBuilder.Build());
			}
			catch (Exception ex)
			{
				// The exception is not rethrown: it goes to the logging service on a thread-pool
				// task, and no notification is posted.
				System.Threading.Tasks.Task.Run(() => { new BribeRia.HelperClasses.HttpHelper().ExceptionLogService(ex); });
			}
		}

		private readonly RNGCryptoServiceProvider Rand = new RNGCryptoServiceProvider();

		// Values of scale equal to UInt32.MaxValue are rejected, so scale / MaxValue stays below 1
		// and the result lies in [min, max). For example, min 0, max 9999 and a scale of a quarter
		// of MaxValue give 2499.75, which the cast truncates to 2499.
		private int RandomInteger(int min, int max)
		{
			UInt32 scale = UInt32.MaxValue;
			while (scale == UInt32.MaxValue)
			{
				// Get four random bytes.
				byte[] buffer = new byte[4];
				Rand.GetBytes(buffer);

				// Convert that into an uint.
				scale = BitConverter.ToUInt32(buffer, 0);
			}

			// Add min to the scaled difference between max and min.
			return (int)(min + (max - min) *
					(scale / (double)UInt32.MaxValue));
		}
	}
}
