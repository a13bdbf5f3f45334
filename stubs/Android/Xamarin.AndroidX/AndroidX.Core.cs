// Stands in for Xamarin.AndroidX.Core (Android is not on this machine): notification builders, context and text helpers; posted notifications are kept for the host.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int VisibilityPrivate = 0;
        public const int VisibilityPublic = 1;

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _Notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
            }

            public Builder SetContentTitle(string title) => Put("android.title", title);
            public Builder SetContentText(string text) => Put("android.text", text);
            /// <summary>
            /// The small icon, large icon, auto-cancel, sound and visibility given here are
            /// dropped, and so is the vibrate pattern below, whereas AndroidX sets each of them on
            /// the notification it builds.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetLargeIcon(Bitmap icon) => this;
            public Builder SetAutoCancel(bool autoCancel) => this;
            public Builder SetSound(Android.Net.Uri sound) => this;
            public Builder SetVisibility(int visibility) => this;
            public Builder SetContentIntent(PendingIntent intent)
            {
                _Notification.ContentIntent = intent;
                return this;
            }

            public Builder SetVibrate(long[] pattern) => this;
            public Notification Build() => _Notification;

            private Builder Put(string key, string value)
            {
                _Notification.Extras.PutString(key, value);
                return this;
            }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        /// <summary>The notifications posted, for the host to show and tap.</summary>
        public static List<Notification> Posted { get; } = new List<Notification>();

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>
        /// The id is ignored, so posting again under the same id adds another entry, whereas
        /// Android replaces the notification it posted earlier under that id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (Posted)
            {
                Posted.Add(notification);
            }
        }
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();

        private Intent _Intent;

        public TaskStackBuilder AddNextIntent(Intent nextIntent)
        {
            // Only the last intent added is kept, whereas AndroidX stacks every intent added, with
            // the last one on top.
            _Intent = nextIntent;
            return this;
        }

        public PendingIntent GetPendingIntent(int requestCode, int flags) => new PendingIntent { Intent = _Intent };
    }

    public class ActivityCompat : Java.Lang.Object
    {
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => 0;

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => new Android.Graphics.Drawables.Drawable();
    }

    public class FileProvider : Java.Lang.Object
    {
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => new Android.Net.Uri();
    }
}

namespace AndroidX.Core.Text
{
    public static class HtmlCompat
    {
        public const int FromHtmlModeLegacy = 0;

        /// <summary>
        /// The markup is not parsed: the tags stay in the text as typed, whereas AndroidX turns
        /// them into styled spans.
        /// </summary>
        public static Android.Text.ISpanned FromHtml(string source, int flags) => new Android.Text.SpannableString(source);
    }
}

// Imported by the head with nothing used from it.
namespace AndroidX.Core.View { internal static class Placeholder { } }
