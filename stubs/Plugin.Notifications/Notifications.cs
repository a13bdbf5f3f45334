// Stands in for Plugin.Notifications (not served here): local notifications; scheduled ones are kept in a list until cancelled.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Notifications
{
    public interface INotifications
    {
        Task Send(Notification notification);

        Task Cancel(int notificationId);

        Task CancelAll();
    }

    public class Notification
    {
        public int? Id { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public DateTime? Date { get; set; }

        public bool Vibrate { get; set; }

        public IDictionary<string, string> Metadata { get; set; } = new Dictionary<string, string>();

        public bool IsScheduled => Date != null;

        public DateTime SendTime => Date ?? DateTime.Now;
    }

    /// <summary>
    /// The scheduled notifications; Android's CustomNotifications inserts into it.
    /// </summary>
    public class NotificationRepository
    {
        public List<Notification> Scheduled { get; } = new List<Notification>();

        public void Insert(Notification notification)
        {
            lock (Scheduled)
            {
                Scheduled.Add(notification);
            }
        }
    }

    public class NotificationsImpl : INotifications
    {
        private static int _LastId;

        public NotificationRepository Repository { get; } = new NotificationRepository();

        /// <summary>
        /// Gives the notification an id if it has none, and keeps it when it is scheduled; one
        /// without a date is shown nowhere.
        /// </summary>
        public virtual Task Send(Notification notification)
        {
            notification.Id = notification.Id ?? Interlocked.Increment(ref _LastId);
            if (notification.IsScheduled)
            {
                Repository.Insert(notification);
            }
            return Task.CompletedTask;
        }

        public virtual Task Cancel(int notificationId)
        {
            lock (Repository.Scheduled)
            {
                Repository.Scheduled.RemoveAll(n => n.Id == notificationId);
            }
            return Task.CompletedTask;
        }

        public virtual Task CancelAll()
        {
            lock (Repository.Scheduled)
            {
                Repository.Scheduled.Clear();
            }
            return Task.CompletedTask;
        }

        protected long GetEpochMills(DateTime time)
        {
            return new DateTimeOffset(time).ToUnixTimeMilliseconds();
        }
    }

    /// <summary>
    /// The shared instance Android's Setup assigns (`Plugin.Notifications.Services.Notifications = …`).
    /// A class, so `using Plugin.Notifications.Services;` there must become `using static`.
    /// </summary>
    public static class Services
    {
        public static INotifications Notifications { get; set; } = new NotificationsImpl();
    }
}
