/*
 * Offers the event operations of IEventRepository without extending ISyncProvider, and adds
 * PublishEventUpdate.
 */
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Services
{
    public interface IEventService
    {
        Task<Event> CreateEvent(string artistID, Event eventObj);
        Task<EventNote> CreateNote(string artistID, string eventID, EventNote note);
        Task DeleteEvent(string artistID, string eventID);
        Task DeleteNote(string artistID, string eventID, string noteID);
        Task<Event> EditEvent(string artistID, Event eventObj);
        Task<IList<Event>> GetEvents(string artistID);
        Task<EventAttendance> SetAttendance(string artistID, string eventID, EventAttendance attendance);
        Task<Event> LinkResource(string artistID, string eventID, string resourceID);
        Task<Event> DeleteResourceLink(string artistID, string eventID, string resourceID);

        /// <summary>
        /// Both IDs default to null, so callers can publish with an id, with a clientID, or with
        /// neither.
        /// </summary>
        void PublishEventUpdate(string id = null, string clientID = null);
    }
}
