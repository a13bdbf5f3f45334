// Stands in for Google Play services' base and Firebase Messaging bindings (Android is not on this machine): Play services are missing and Firebase gives no instance or token.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.ServiceMissing;
    }
}

namespace Firebase
{
    public class FirebaseApp : Java.Lang.Object
    {
        public static FirebaseApp InitializeApp(Context context) => null;
    }
}

namespace Firebase.Iid
{
    public class FirebaseInstanceId : Java.Lang.Object
    {
        public static FirebaseInstanceId Instance => null;

        public string Token => null;

        public static FirebaseInstanceId GetInstance(FirebaseApp app) => null;

        public void DeleteInstanceId()
        {
        }
    }
}

namespace Firebase.Messaging
{
    public class RemoteMessage : Java.Lang.Object
    {
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Null even for a message carrying a notification payload; the real call returns that
        /// payload.
        /// </summary>
        public Notification GetNotification() => null;

        public class Notification : Java.Lang.Object
        {
        }
    }

    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }
    }
}
