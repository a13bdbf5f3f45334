// Stands in for the Android parts of Xamarin.Essentials (Platform), Plugin.CurrentActivity and Plugin.Notifications (Android is not on this machine).
using Android.App;
using Android.Content;

namespace Xamarin.Essentials
{
    /// <summary>AppContext is the application; no activity is tracked, as Platform.Init is never called.</summary>
    public static partial class Platform
    {
        public static Context AppContext => Application.Context;

        public static Activity CurrentActivity => null;
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public class CrossCurrentActivity : ICurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CrossCurrentActivity();

        public Activity Activity { get; set; }
    }
}

namespace Plugin.Notifications
{
    public static class NotificationAndroidExtensions
    {
        public static PendingIntent ToPendingIntent(this Notification notification, int id) => new PendingIntent();
    }
}
