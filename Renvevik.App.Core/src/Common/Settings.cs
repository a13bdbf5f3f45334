/*
 * Typed access to values persisted through the Cheesebaron ISettings plugin. Each property reads
 * its key with a default and writes through AddOrUpdateValue. The nested UserSettings groups
 * per-user values that Clear removes together, while the outer values survive that reset.
 */
using Cheesebaron.MvxPlugins.Settings;
using MvvmCross;

namespace Renvevik.App.Core.Common
{
    public static class Settings
    {
        private static ISettings _Settings;

        static Settings()
        {
            // Any first use of Settings or UserSettings runs this, since UserSettings reads this
            // field. If ISettings is not yet registered the type initializer fails, and the class
            // stays unusable for the rest of the process.
            _Settings = Mvx.IoCProvider.Resolve<ISettings>();
        }

        #region Setting Constants

        private const string _NotificationIDKey = "NotificationSettings.CurrentScheduleId";
        internal static int NotificationID
        {
            // Returns 1 until a value has been stored.
            get { return _Settings.GetValue(_NotificationIDKey, 1); }
            set { _Settings.AddOrUpdateValue(_NotificationIDKey, value); }
        }

        private const string _DeviceTokenKey = "DeviceRegistrationID";
        public static string DeviceToken
        {
            set { _Settings.AddOrUpdateValue(_DeviceTokenKey, value); }
            get { return _Settings.GetValue<string>(_DeviceTokenKey);}
        }
        
        private const string _PushNotificationWarningShownKey = "PushNotificationWarningSent";
        internal static bool PushNotificationWarningShown
        {
            get { return _Settings.GetValue(_PushNotificationWarningShownKey, false); }
            set { _Settings.AddOrUpdateValue(_PushNotificationWarningShownKey, value); }
        }

        private const string _AppVersionNumberKey = "VersionNumber";
        internal static string AppVersionNumber
        {
            get { return _Settings.GetValue<string>(_AppVersionNumberKey); }
            set { _Settings.AddOrUpdateValue(_AppVersionNumberKey, value); }
        }

        #endregion

        public static class UserSettings
        {
            private const string _DailyNotificationTimeKey = "DailyNotificationsTime";
            internal static string DailyNotificationTime
            {
                // Utility.GetDailyNotificationsTime parses this value with the exact "hh\:mm"
                // format. The default "08:00" gives 8 hours, and any stored value must keep the
                // same two-part form.
                get { return _Settings.GetValue(_DailyNotificationTimeKey, "08:00"); }
                set { _Settings.AddOrUpdateValue(_DailyNotificationTimeKey, value); }
            }

            private const string _LaunchCountKey = "LaunchCount";
            internal static int LaunchCount
            {
                // Starts at 1 when nothing is stored, and again after Clear.
                get { return _Settings.GetValue(_LaunchCountKey, 1); }
                set { _Settings.AddOrUpdateValue(_LaunchCountKey, value); }
            }

            private const string _DefaultArtistIDKey = "DefaultArtistID";
            internal static string DefaultArtistID
            {
                get { return _Settings.GetValue<string>(_DefaultArtistIDKey); }
                set { _Settings.AddOrUpdateValue(_DefaultArtistIDKey, value); }
            }

            /// <summary>
            /// Removes only the three user keys, so the getters fall back to "08:00" and 1.
            /// DeviceToken, NotificationID, PushNotificationWarningShown and AppVersionNumber are
            /// kept.
            /// </summary>
            internal static void Clear()
            {
                _Settings.DeleteValue(_DailyNotificationTimeKey);
                _Settings.DeleteValue(_LaunchCountKey);
                _Settings.DeleteValue(_DefaultArtistIDKey);
            }
        }
    }
}
