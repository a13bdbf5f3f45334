/*
 * Forwards event, attendance, note and resource-link operations to the event repository. Creating,
 * editing and deleting an event, and setting attendance, each run the repository call first and
 * then ask the injected notification service to update local notifications. Create, edit and
 * attendance then register for push notifications when not yet registered. Note and resource-link
 * calls leave notifications alone, and PublishEventUpdate broadcasts an EventsUpdatedMessage over
 * the messenger.
 */
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    internal class EventService : IEventService
    {
        private IMvxMessenger _Messenger;
        private IEventRepository _EventRepository;
        private INotificationService _NotificationService;

        public EventService(IMvxMessenger messenger, IEventRepository eventRepository, INotificationService notificationService)
        {
            _Messenger = messenger;
            _EventRepository = eventRepository;
            _NotificationService = notificationService;
        }

        public async Task<IList<Event>> GetEvents(string artistID)
        {
            return await _EventRepository.GetEvents(artistID);
        }

        public async Task<Event> CreateEvent(string artistID, Event eventObj)
        {
            // The notification steps follow the await, so they run only after the repository call
            // succeeds; an exception from the repository skips them.
            eventObj = await _EventRepository.CreateEvent(artistID, eventObj);

            _NotificationService.UpdateLocalNotifications();

            // The RegisteredForPushNotifications check means a device that is already registered
            // is not registered again from here.
            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return eventObj;
        }

        public async Task<Event> EditEvent(string artistID, Event eventObj)
        {
            eventObj = await _EventRepository.EditEvent(artistID, eventObj);

            _NotificationService.UpdateLocalNotifications();

            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return eventObj;
        }

        public async Task DeleteEvent(string artistID, string eventID)
        {
            // Returns no entity; the notification update below runs only after this delete
            // completes.
            await _EventRepository.DeleteEvent(artistID, eventID);

            _NotificationService.UpdateLocalNotifications();

            if (_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }
        }

        public async Task<EventAttendance> SetAttendance(string artistID, string eventID, EventAttendance attendance)
        {
            // Applies the same notification sequence as CreateEvent once the attendance is saved;
            // the caller gets the repository's returned attendance.
            attendance = await _EventRepository.SetAttendance(artistID, eventID, attendance);

            _NotificationService.UpdateLocalNotifications();

            if (!_NotificationService.RegisteredForPushNotifications)
            {
                _NotificationService.RegisterForPushNotifications();
            }

            return attendance;
        }

        public async Task<EventNote> CreateNote(string artistID, string eventID, EventNote note)
        {
            return await _EventRepository.CreateNote(artistID, eventID, note);
        }

        public async Task DeleteNote(string artistID, string eventID, string noteID)
        {
            await _EventRepository.DeleteNote(artistID, eventID, noteID);
        }

        /// <summary>
        /// Both identifiers are optional and are copied onto the message as given, null included,
        /// before it is published with this service as sender.
        /// </summary>
        public void PublishEventUpdate(string id = null, string clientID = null)
        {
            EventsUpdatedMessage message = new EventsUpdatedMessage(this);

            message.ID = id;
            message.ClientID = clientID;

            _Messenger.Publish(message);
        }

        /// <summary>
        /// Resource-link calls return the Event from the repository and leave notifications alone.
        /// </summary>
        public async Task<Event> LinkResource(string artistID, string eventID, string resourceID)
        {
            return await _EventRepository.LinkResource(artistID, eventID, resourceID);
        }

        public async Task<Event> DeleteResourceLink(string artistID, string eventID, string resourceID)
        {
            return await _EventRepository.DeleteResourceLink(artistID, eventID, resourceID);
        }
    }
}
