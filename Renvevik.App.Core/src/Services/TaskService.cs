/*
 * Wraps the task repository for one artist at a time. Reading tasks also stores them on the
 * matching artist in the user profile. Each create, edit and delete then refreshes local
 * notifications and registers for push notifications if that has not happened yet. Link calls and
 * change messages pass through without touching notifications.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Services
{
    class TaskService : ITaskService
    {
        IMvxMessenger _Messenger;
        ITaskRepository _TaskRepository;
        INotificationService _NotificationService;

        public TaskService(IMvxMessenger messenger, ITaskRepository taskRepository, INotificationService notificationService)
        {
            _Messenger = messenger;
            _TaskRepository = taskRepository;
            _NotificationService = notificationService;
        }

        public async Task<IList<Models.Task>> GetTasks(string artistID)
        {
            IList<Models.Task> tasks = await _TaskRepository.GetTasks(artistID);

            // First throws InvalidOperationException when the profile has no artist with this ID,
            // after the repository call has completed.
            UserProfile.Instance.User.Artists.First(a => a.ID == artistID).Tasks = tasks;

            return tasks;
        }

        /// <summary>
        /// The notification steps run only after the repository call returns; if it throws, neither
        /// step happens.
        /// </summary>
        public async Task<Models.Task> CreateTask(string artistID, Models.Task task)
        {
            task = await _TaskRepository.CreateTask(artistID, task);
            _NotificationService.UpdateLocalNotifications();

            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return task;
        }

        public async Task<Models.Task> EditTask(string artistID, Models.Task task)
        {
            task = await _TaskRepository.EditTask(artistID, task);
            _NotificationService.UpdateLocalNotifications();

            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return task;
        }

        /// <summary>
        /// The notification steps run whatever bool the repository returns, including false.
        /// </summary>
        public async Task<bool> DeleteTask(string artistID, string taskID)
        {
            bool result = await _TaskRepository.DeleteTask(artistID, taskID);
            _NotificationService.UpdateLocalNotifications();

            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return result;
        }

        #region ITaskService Methods

        /// <summary>
        /// Either ID may be null, and the message carries whatever was supplied.
        /// </summary>
        public void PublishTaskUpdate(string id = null, string clientID = null)
        {
            TasksUpdatedMessage message = new TasksUpdatedMessage(this);
            message.ID = id;
            message.ClientID = clientID;

            _Messenger.Publish(message);
        }

        public async Task<Models.Task> LinkResource(string artistID, string taskID, string resourceID)
        {
            return await _TaskRepository.LinkResource(artistID, taskID, resourceID);
        }

        public async Task<Models.Task> DeleteResourceLink(string artistID, string taskID, string resourceID)
        {
            return await _TaskRepository.DeleteResourceLink(artistID, taskID, resourceID);
        }

        #endregion
    }
}
