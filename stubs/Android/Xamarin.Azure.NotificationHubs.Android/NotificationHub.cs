// Stands in for Azure Notification Hubs' Android binding (Android is not on this machine): registrations are accepted and dropped.
using Android.Content;

namespace WindowsAzure.Messaging
{
    public class NotificationHub : Java.Lang.Object
    {
        public NotificationHub(string notificationHubPath, string connectionString, Context context)
        {
        }

        public Java.Lang.Object RegisterTemplate(string pnsHandle, string templateName, string template, params string[] tags) => null;

        public void UnregisterAll(string pnsHandle)
        {
        }
    }
}
