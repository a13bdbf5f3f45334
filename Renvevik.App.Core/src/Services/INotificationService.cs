/*
 * Covers refreshing and clearing local notifications, registering and unregistering for push with
 * callbacks for the outcome, processing and creating notifications, starting the app from one,
 * showing a message, and supplying tags and the next notification ID.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    public interface INotificationService
    {
        bool ShowNotificationPermissionMessage { get; }
        bool RegisteredForPushNotifications { get; set; }

        Task UpdateLocalNotifications();
        /// <summary>
        /// showPermissionWarning defaults to true, so callers pass false to clear without the
        /// warning.
        /// </summary>
        Task ClearLocalNotifications(bool showPermissionWarning = true);

        void InitialisePushNotifications();
        Task RegisterForPushNotifications();
        Task OnRegisteredForPushNotifications(string token);
        void UnregisterForPushNotifications();
        /// <summary>
        /// retry defaults to false and logout to true; HandleUnregisteredResponse takes the same
        /// two flags plus the error text.
        /// </summary>
        Task OnUnregisteredForPushNotifications(string token, bool retry = false, bool logout = true);
        void HandleUnregisteredResponse(string error, string token, bool retry, bool logout = true);

        /// <summary>
        /// display defaults to true, so a notification is processed without being shown only when
        /// the caller passes false.
        /// </summary>
        Task ProcessNotification(string title, Notification notification, bool display = true);
        void CreatePushNotification(string title, Notification notification);
        /// <summary>
        /// Overload that takes a plain title and message; privateVisibility defaults to false, and
        /// dataSerialised is optional.
        /// </summary>
        void CreatePushNotification(string title, string message, bool privateVisibility = false, string dataSerialised = null);

        Task StartFromNotification(Notification notification);
        void DisplayMessage(string message);

        List<string> GetTags();
        int GetNextNotificationID();
    }
}
