/*
 * Overrides the notifications plugin's Send. It first assigns the notification an ID from the core
 * notification service, then handles two cases. A scheduled notification becomes a pending intent
 * registered with AlarmManager as a wakeup alarm at its send time, and is then stored in the
 * plugin repository. An immediate notification gets a launch intent for this app carrying its
 * metadata as extras and is posted using NotificationService.GetNotification. When the app is
 * running, the message is also shown in-app.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;

using Renvevik.App.Core.Services;

using MvvmCross;
using Plugin.Notifications;
using static Plugin.Notifications.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Renvevik.App.Droid
{
    public class CustomNotifications : NotificationsImpl
    {
        private readonly AlarmManager alarmManager;

        public CustomNotifications()
        {
            // The AlarmManager is fetched once per instance from the application context.
            alarmManager = (AlarmManager) Android.App.Application.Context.GetSystemService(Context.AlarmService);
        }
        
        public override Task Send(Plugin.Notifications.Notification notification)
        {
            var notificationService = Mvx.IoCProvider.Resolve<INotificationService>();

            // Overwrites any existing ID. The same ID then serves as the pending-intent request
            // code and the posted notification ID.
            notification.Id = notificationService.GetNextNotificationID();
                
            if (notification.IsScheduled)
            {
                // get epoch time from scheduled time
                long time = GetEpochMills(notification.SendTime);
                var intent = notification.ToPendingIntent(notification.Id.Value);

                // RtcWakeup takes wall-clock milliseconds since the epoch and wakes the device.
                // API 23+ uses the while-idle variant so the alarm can fire during Doze, and API
                // 19–22 use SetExact because Set is inexact from KitKat on.
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M)
                {
                    alarmManager.SetExactAndAllowWhileIdle(AlarmType.RtcWakeup, Convert.ToInt64(time), intent);
                }
                else if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Kitkat)
				{
                    alarmManager.SetExact(AlarmType.RtcWakeup, Convert.ToInt64(time), intent);
				}
				else
				{
                    alarmManager.Set(AlarmType.RtcWakeup, Convert.ToInt64(time), intent);
				}

                Repository.Insert(notification);
            }
            else
			{
                var intent = global::Android.App.Application.Context
                    .PackageManager.GetLaunchIntentForPackage(global::Android.App.Application.Context.PackageName);
	
                // ClearTask together with NewTask makes a tap start the app in a fresh task,
                // replacing any existing back stack.
                intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);

                foreach (var kvp in notification.Metadata)
                {
                    intent.PutExtra(kvp.Key, kvp.Value);
                }

                var pendingIntent = AndroidX.Core.App.TaskStackBuilder.Create(global::Android.App.Application.Context)
                    .AddNextIntent(intent)
                    .GetPendingIntent(notification.Id.Value, (int)PendingIntentFlags.OneShot);

               var n = NotificationService.GetNotification(notification.Title, notification.Message, false, pendingIntent);

               NotificationManagerCompat.From(global::Android.App.Application.Context)
                    .Notify(notification.Id.Value, n);
                
                // Only while the app is running is the message also displayed inside the app.
                if (MainApplication.ApplicationRunning)
                    notificationService.DisplayMessage(notification.Message);
            }

            return Task.CompletedTask;
        }
    }
}
