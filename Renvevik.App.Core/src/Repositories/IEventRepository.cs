/*
 * Declares event data access keyed by artist ID, covering events, their notes, attendance and
 * resource links. Because it extends ISyncProvider, the same object also receives SyncItems
 * through DoSync and ShouldProcess.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface IEventRepository : ISyncProvider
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
    }
}
