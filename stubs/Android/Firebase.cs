// Stand-in for Firebase (Xamarin.Firebase bindings): the instance id and its token, made on the
// phone, and the messaging service a push message (Phone.ReceivePush) is handed to.
using System;
using System.Collections.Generic;
using Android.App;

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();
        string _token;
        public string Token { get { lock (this) return _token ?? (_token = NewToken()); } }
        public void DeleteInstanceId() { lock (this) _token = null; }
        /// <summary>
        /// The entity and scope are ignored here, so every call returns the same token; Firebase
        /// issues a token per sender and scope.
        /// </summary>
        public string GetToken(string authorizedEntity, string scope) => Token;
        static string NewToken() => Guid.NewGuid().ToString("N") + ":APA91b" + Guid.NewGuid().ToString("N");
    }

    public class FirebaseInstanceIdService : Service
    {
        public virtual void OnTokenRefresh() { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message) { }
    }

    public class RemoteMessage : Java.Lang.Object
    {
        readonly Notification _notification;
        public RemoteMessage(string from, IDictionary<string, string> data, string notificationBody = null)
        {
            From = from;
            Data = new Dictionary<string, string>(data ?? new Dictionary<string, string>());
            if (notificationBody != null) _notification = new Notification { Body = notificationBody };
        }

        public string From { get; }
        public IDictionary<string, string> Data { get; }
        public Notification GetNotification() => _notification;

        public class Notification : Java.Lang.Object
        {
            public string Body { get; internal set; }
        }
    }
}
