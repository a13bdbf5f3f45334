/*
 * Keeps an artist's events, with their notes, attendances and resource links, in the user data
 * cached by IUserRepository, and replays queued changes to a REST server under
 * /Artists/{artistID}/Events. Public methods for events, notes and attendance change the cached
 * list inside a lambda handed to the base class's Save, together with an UpdateAction. DoSync
 * later takes each queued SyncItem, picks the matching private HTTP method by item type and
 * action, and hands the old and new objects to SyncComplete. When an offline-created item is
 * posted, its client id is mapped to its server id through _SyncManager.AddCreatedID, so later
 * updates, deletes and child items can resolve that id through CreatedIDs. Resource links skip the
 * queue: they call the server first and then patch the cache.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Serves both the public event API and ISyncProvider, so the same instance records changes and
    /// later sends them through DoSync and ShouldProcess.
    /// </summary>
    internal class EventRepository : BaseRepository, IEventRepository, ISyncProvider
    {
        /// <summary>
        /// Gives access to the User object whose Artists collection holds the cached events; every
        /// read and every Save call in this class goes through it.
        /// </summary>
        private IUserRepository _UserRepository;

        public EventRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        /// <summary>
        /// Reads the user with DataFetchType.ClientOrServer and returns that artist's event list.
        /// Any failure, including an artistID that matches no artist (First then throws
        /// InvalidOperationException), gives an empty list instead of an exception.
        /// </summary>
        public async Task<IList<Event>> GetEvents(string artistID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                return GetEventList(user, artistID);
            }
            catch (Exception)
            {
                return new List<Event>();
            }
        }

        /// <summary>
        /// Hands Save the Create action and a lambda that appends the new event to the artist's
        /// cached list, then returns the object Save returns in place of the argument.
        /// </summary>
        public async Task<Event> CreateEvent(string artistID, Event eventObj)
        {
            try
            {
                eventObj = await Save(_UserRepository,
                                      artistID,
                                      UpdateAction.Create,
                                      (user, obj) =>
                                      {
                                          // The list is looked up again from the user that Save
                                          // passes in, so the append lands on that user object and
                                          // not on one read earlier.
                                          var events = GetEventList(user, artistID);
                                          events.Add(obj);
                                      },
                                      eventObj);
                return eventObj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Called only from DoSync for Create items. It posts the event and returns the server's
        /// deserialized copy, whose ID DoSync then maps from the event's ClientID.
        /// </summary>
        private async Task<Event> PostEvent(string artistID, Event eventObj)
        {
            try
            {
                var url = GetUrl($"/Artists/{ artistID }/Events");
                var response = await _RestClient.Post(url, await GetPostContent(eventObj));
                eventObj = await Deserialize<Event>(response);
                return eventObj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Queues an Update through Save. The lambda swaps the cached event for the edited one at
        /// the same index, so the event keeps its place in the list.
        /// </summary>
        public async Task<Event> EditEvent(string artistID, Event eventObj)
        {
            try
            {
                eventObj = await Save(_UserRepository,
                                      artistID,
                                      UpdateAction.Update,
                                      (user, obj) =>
                                      {
                                          var events = GetEventList(user, artistID);
                                          // Both the server ID and the ClientID of the edited
                                          // event are passed, so the cached copy can be matched
                                          // even when the event was created offline and has no
                                          // server ID yet.
                                          var oldEvent = events.FirstOrDefault(e => e.Equals(eventObj.ID, eventObj.ClientID));
                                          events[events.IndexOf(oldEvent)] = obj;
                                      },
                                      eventObj);
                return eventObj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Returns the resulting event together with a SyncStatus so that DoSync can decide which
        /// refresh message to publish. A 409 gives the server's current version with Conflict, a
        /// 404 gives null with NotFound, and any other HTTP status is rethrown.
        /// </summary>
        private async Task<Tuple<Event, SyncStatus>> PutEvent(string artistID, Event eventObj)
        {
            try
            {
                // An event created offline has no server ID until its Create item has been synced
                // and recorded by AddCreatedID. That is why the create has to be processed before
                // this update.
                if (string.IsNullOrWhiteSpace(eventObj.ID))
                {
                    // look for a reference to the actual server-id of the object using it's client-id
                    eventObj.ID = _SyncManager.CreatedIDs[eventObj.ClientID];
                }

                var url = GetUrl($"/Artists/{ artistID }/Events/{eventObj.ID}");
                var response = await _RestClient.Put(url, await GetPostContent(eventObj));
                eventObj = await Deserialize<Event>(response);
                return new Tuple<Event, SyncStatus>(eventObj, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.Conflict)
                {
                    // The identifier combines the name with the start date in the current
                    // culture's short date pattern ("d"), for example "Rehearsal (<short date>)".
                    PublishSyncConflictError("Event", $"{ eventObj.Name } ({ eventObj.StartDate.ToString("d")})");

                    // HTTP conflict means someone else has changed this item since we last attempted to sync, so need to get that reponse object and publish it so that the client can either merge or start sync again
                    var existingEvent = await Deserialize<Event>(ex.Content);
                    // The body of the 409 response holds the server's version of the event. DoSync
                    // hands it to SyncComplete as the new object and then publishes its ID.
                    return new Tuple<Event, SyncStatus>(existingEvent, SyncStatus.Conflict);
                }
                else if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    PublishSyncNotFoundError("Event", $"{ eventObj.Name } ({ eventObj.StartDate.ToString("d")})");
                    // With NotFound, null is returned as the new object, so DoSync passes null to
                    // SyncComplete and publishes a general events refresh.
                    return new Tuple<Event, SyncStatus>(null, SyncStatus.NotFound);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// A Delete is queued only when the event is found in the cache. The single eventID is
        /// passed as both identifiers because the caller may hold either a server id or a client
        /// id.
        /// </summary>
        public async Task DeleteEvent(string artistID, string eventID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var events = GetEventList(user, artistID);
                var eventObj = events.FirstOrDefault(e => e.Equals(eventID, eventID));
                if (eventObj != null)
                {
                    // Save gets the cached instance found above, so the queued item carries the
                    // event's full data, including its ClientID for id translation during sync.
                    eventObj = await Save(_UserRepository,
                                          artistID,
                                          UpdateAction.Delete,
                                          (usr, obj) =>
                                          {
                                              var evnts = GetEventList(usr, artistID);
                                              // The lambda matches on the captured eventObj's ID
                                              // and ClientID, not on the raw eventID argument.
                                              var oldEvent = evnts.FirstOrDefault(e => e.Equals(eventObj.ID, eventObj.ClientID));
                                              evnts.Remove(oldEvent);
                                          },
                                          eventObj);
                }
                else
                {
                    // no action required, event already archived client side
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This overload is chosen by its Event parameter and is called from DoSync. A 404 from the
        /// server counts as success, so deleting an event the server no longer has does not block
        /// the rest of the queue.
        /// </summary>
        private async Task DeleteEvent(string artistID, Event eventObj)
        {
            try
            {
                // Translates a client id into the server id recorded when the event's Create item
                // was synced.
                if (string.IsNullOrWhiteSpace(eventObj.ID))
                {
                    // look for a reference to the actual server-id of the object using it's client-id
                    eventObj.ID = _SyncManager.CreatedIDs[eventObj.ClientID];
                }

                var url = GetUrl($"/Artists/{ artistID }/Events/{eventObj.ID}");
                await _RestClient.Delete(url);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    // no action required, allow sync to proceed
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Attendance is always queued with UpdateAction.Update, whether it is new or changed. The
        /// eventID is passed in an anonymous object, and DoSync reads it back as
        /// syncItem.Args.eventID.
        /// </summary>
        public async Task<EventAttendance> SetAttendance(string artistID, string eventID, EventAttendance attendance)
        {
            try
            {
                attendance = await Save(_UserRepository,
                                        artistID,
                                        UpdateAction.Update,
                                        (user, obj) =>
                                        {
                                            var events = GetEventList(user, artistID);
                                            // First throws if the event is not in the cache; that
                                            // exception reaches the caller through the rethrow
                                            // below.
                                            var attendances = events.First(e => e.Equals(eventID, eventID))
                                                                    .Attendances;
                                            // Each user has at most one attendance per event here,
                                            // matched by the UserID of the user that Save passes
                                            // to the lambda. The captured attendance argument is
                                            // what is added or written in.
                                            var currentUserAttendance = attendances.FirstOrDefault(a => a.UserID == user.ID);
                                            // check whether user attendance exists yet, if it doesn't it means this event hasn't been synced yet, otherwise we are editing an existing attendance
                                            if (currentUserAttendance == null)
                                            {
                                                attendances.Add(attendance);
                                            }
                                            else
                                            {
                                                // overwrite existing attendance object (seems cleaner than manually trying to set all the properties)
                                                attendances[attendances.IndexOf(currentUserAttendance)] = attendance;
                                            }
                                        },
                                        attendance,
                                        new { eventID });
                return attendance;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// One POST covers both new and changed attendance. It returns the server's attendance with
        /// true, or on a 409 the server's existing attendance with false, which DoSync uses to
        /// publish an events refresh.
        /// </summary>
        private async Task<Tuple<EventAttendance, bool>> PostAttendance(string artistID, string eventID, EventAttendance attendance)
        {
            var success = true;
            try
            {
                var url = GetUrl($"/Artists/{ artistID }/Events/{ eventID }/Attendance");
                var response = await _RestClient.Post(url, await GetPostContent(attendance));
                return new Tuple<EventAttendance, bool>(await Deserialize<EventAttendance>(response), success);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.Conflict)
                {
                    // set to false so that we don't update the created ids in the sync complete call
                    success = false;

                    // The cache is read here only to build a readable identifier. An event named
                    // "Rehearsal" gives "Rehearsal : " followed by the Status enum's name.
                    var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                    var events = GetEventList(user, artistID);
                    // eventID may already have been translated to a server id by DoSync, so it is
                    // passed as both identifiers to Equals.
                    var eventName = events.First(e => e.Equals(eventID, eventID)).Name;
                    var identifier = $"{eventName} : {attendance.Status.ToString()}";
                    PublishSyncConflictError("Event Attendance", identifier);

                    // HTTP conflict means someone else has changed this item since we last attempted to sync, so need to get that reponse object and publish it so that the client can either merge or start sync again
                    var existingEventAttendance = await Deserialize<EventAttendance>(ex.Content);
                    return new Tuple<EventAttendance, bool>(existingEventAttendance, success);
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends the note to the cached event's Notes inside the Save lambda and queues a Create,
        /// passing the eventID as an extra argument for DoSync.
        /// </summary>
        public async Task<EventNote> CreateNote(string artistID, string eventID, EventNote note)
        {
            try
            {
                note = await Save(_UserRepository,
                                  artistID,
                                  UpdateAction.Create,
                                  (user, obj) =>
                                  {
                                      var events = GetEventList(user, artistID);
                                      // First throws if the parent event is not cached, and the
                                      // exception is rethrown to the caller.
                                      var notes = events.First(e => e.Equals(eventID, eventID)).Notes;
                                      notes.Add(obj);
                                  },
                                  note,
                                  new { eventID });
                return note;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Called from DoSync for Create items, with eventID already translated to a server id when
        /// a mapping exists.
        /// </summary>
        private async Task<EventNote> PostNote(string artistID, string eventID, EventNote note)
        {
            try
            {
                var url = GetUrl($"/Artists/{ artistID }/Events/{ eventID }/Notes");
                var response = await _RestClient.Post(url, await GetPostContent(note));
                note = await Deserialize<EventNote>(response);
                return note;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Queues a Delete only when the note is found in the cached parent event. Otherwise
        /// nothing is queued and no request is made.
        /// </summary>
        public async Task DeleteNote(string artistID, string eventID, string noteID)
        {
            try
            {
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var events = GetEventList(user, artistID);
                var notes = events.FirstOrDefault(e => e.Equals(eventID, eventID))
                                  .Notes;
                // The single noteID is passed as both identifiers, so a server id or a client id
                // can match.
                var note = notes.FirstOrDefault(n => n.Equals(noteID, noteID));
                if (note != null)
                {
                    note = await Save(_UserRepository,
                                      artistID,
                                      UpdateAction.Delete,
                                      (usr, obj) =>
                                      {
                                          var evnts = GetEventList(usr, artistID);
                                          var nots = evnts.First(e => e.Equals(eventID, eventID))
                                                          .Notes;
                                          // The note is looked up again inside the lambda on the
                                          // user Save supplies, and is then removed from that
                                          // user's cached list.
                                          var oldNote = nots.FirstOrDefault(n => n.Equals(noteID, noteID));
                                          nots.Remove(oldNote);
                                      },
                                      note,
                                      new { eventID });
                }
                else
                {
                    // no action required, note already archived client side
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A 404 is treated as already deleted so that sync carries on. The note's own id is
        /// translated here, while the parent eventID arrives already translated from DoSync.
        /// </summary>
        private async Task DeleteNote(string artistID, string eventID, EventNote note)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(note.ID))
                {
                    // look for a reference to the actual server-id of the object using it's client-id
                    note.ID = _SyncManager.CreatedIDs[note.ClientID];
                }

                // The URL needs the server ids of both the parent event and the note.
                var url = GetUrl($"/Artists/{ artistID }/Events/{ eventID }/Notes/{note.ID}");
                await _RestClient.Delete(url);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    // no action required, allow sync to proceed
                }
                else
                {
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Not queued: the server is called first, and the cache is changed only if the POST
        /// succeeds. The cached event is then replaced by the event the server returns.
        /// </summary>
        public async Task<Event> LinkResource(string artistID, string eventID, string resourceID)
        {
            try
            {
                var eventObj = await PostResource(artistID, eventID, resourceID);

                // cache object locally
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var events = GetEventList(user, artistID);
                // Matching is by server ID only, so the event must already exist on the server for
                // this lookup to find it.
                var existingEvent = events.FirstOrDefault(e => e.ID == eventID);
                events[events.IndexOf(existingEvent)] = eventObj;
                return eventObj;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The resource id itself is the POST body, and the response is read as the updated Event.
        /// </summary>
        private async Task<Event> PostResource(string artistID, string eventID, string resourceID)
        {
            try
            {
                var url = GetUrl($"/Artists/{ artistID }/Events/{ eventID }/Resources");
                var response = await _RestClient.Post(url, await GetPostContent(resourceID));
                var eventObj = await Deserialize<Event>(response);
                return eventObj;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The server delete runs first, and only then is resourceID removed from the cached
        /// event's ResourceIDs. The returned object is that cached event, not a copy from the
        /// server.
        /// </summary>
        public async Task<Event> DeleteResourceLink(string artistID, string eventID, string resourceID)
        {
            try
            {
                await DeleteResource(artistID, eventID, resourceID);

                // cache object locally
                var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
                var events = GetEventList(user, artistID);
                // Matching is by server ID only, as in LinkResource.
                var existingEvent = events.FirstOrDefault(e => e.ID == eventID);

                // remove pending link
                existingEvent.ResourceIDs.Remove(resourceID);
                return existingEvent;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the event and note deletes, every error here, including 404, is rethrown to the
        /// caller.
        /// </summary>
        private async Task DeleteResource(string artistID, string eventID, string resourceID)
        {
            try
            {
                var url = GetUrl($"/Artists/{ artistID }/Events/{ eventID }/Resources/{ resourceID }");
                await _RestClient.Delete(url);
            }
            catch (Exception)
            {
                throw;
            }
        }

        #region Common Methods
        /// <summary>
        /// Returns the Events list of the artist whose ID equals artistID. First throws
        /// InvalidOperationException when no artist matches. The (User, string) shape lets it be
        /// passed straight to SyncComplete as the list accessor.
        /// </summary>
        private IList<Event> GetEventList(User user, string artistID = null)
        {
            return user.Artists.First(a => a.ID == artistID)
                               .Events;
        }
        #endregion

        #region Sync Methods

        /// <summary>
        /// Dispatches on ItemType and then on UpdateAction. Each branch sends at most one HTTP
        /// request, then calls SyncComplete with the queued object, the server's object (null when
        /// there is none) and a function that finds the cached list to update.
        /// </summary>
        public async Task DoSync(SyncItem syncItem)
        {
            if (syncItem.ItemType == typeof(Event))
            {
                var eventObj = GetObject<Event>(syncItem);
                Event newEvent = null;
                var syncStatus = SyncStatus.Success;
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newEvent = await PostEvent(syncItem.ArtistID, eventObj);
                    // The mapping is recorded right after the POST, so later queued updates,
                    // deletes, notes and attendances for this event can resolve its server id.
                    await _SyncManager.AddCreatedID(eventObj.ClientID, newEvent.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var putResult = await PutEvent(syncItem.ArtistID, eventObj);
                    newEvent = putResult.Item1;
                    syncStatus = putResult.Item2;
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteEvent(syncItem.ArtistID, eventObj);
                }

                // For a Delete or a NotFound, newEvent is null here, and for a Conflict it is the
                // server's version.
                await SyncComplete<Event>(_UserRepository,
                                          syncItem,
                                          eventObj,
                                          newEvent,
                                          GetEventList);

                // A refresh is published only after SyncComplete has already updated the cache. A
                // Conflict carries the server ID of the replaced event, and a NotFound carries no
                // ids.
                if (syncStatus != SyncStatus.Success)
                {
                    // publish objects refresh to make sure client updates to display the merged object
                    if (syncStatus == SyncStatus.Conflict)
                    {
                        _Messenger.Publish(new EventsUpdatedMessage(this)
                        {
                            ClientID = eventObj.ClientID,
                            ID = newEvent.ID
                        });
                    }
                    else if (syncStatus == SyncStatus.NotFound)
                    {
                        _Messenger.Publish(new EventsUpdatedMessage(this));
                    }
                }
            }

            else if (syncItem.ItemType == typeof(EventNote))
            {
                var note = GetObject<EventNote>(syncItem);
                EventNote newNote = null;
                // This is the event id captured when the note was queued, and it can still be a
                // client id.
                var eventID = (string)syncItem.Args.eventID;
                // find possible client reference to the actual server-id
                if (_SyncManager.CreatedIDs.ContainsKey(eventID)) { eventID = _SyncManager.CreatedIDs[eventID]; }

                // Only Create and Delete are sent for notes. Any other action reaches SyncComplete
                // with newNote still null.
                if (syncItem.UpdateAction == UpdateAction.Create)
                {
                    newNote = await PostNote(syncItem.ArtistID, eventID, note);
                    await _SyncManager.AddCreatedID(note.ClientID, newNote.ID);
                }
                else if (syncItem.UpdateAction == UpdateAction.Delete)
                {
                    await DeleteNote(syncItem.ArtistID, eventID, note);
                }

                await SyncComplete<EventNote>(_UserRepository,
                                              syncItem,
                                              note,
                                              newNote,
                                              (user, artistID) =>
                                              {
                                                  // The lambda uses the translated eventID and matches
                                                  // on e.ID only, so by this point the cached parent
                                                  // must carry its server ID.
                                                  var notes = GetEventList(user, artistID).First(e => e.ID == eventID).Notes;

                                                  return notes;
                                              });
            }
            else if (syncItem.ItemType == typeof(EventAttendance))
            {
                var attendance = GetObject<EventAttendance>(syncItem);
                EventAttendance newAttendance = null;
                var success = true;
                var eventID = (string)syncItem.Args.eventID;
                // find possible client reference to the actual server-id
                if (_SyncManager.CreatedIDs.ContainsKey(eventID)) { eventID = _SyncManager.CreatedIDs[eventID]; }

                // Attendance is only ever queued as Update, so any other action skips the request
                // and reaches SyncComplete with a null newAttendance.
                if (syncItem.UpdateAction == UpdateAction.Update)
                {
                    var postResult = await PostAttendance(syncItem.ArtistID, eventID, attendance);
                    newAttendance = postResult.Item1;
                    success = postResult.Item2;

                    // add to created id's if this is a creating a new record, which will be the case if the clientid doesn't have an existing server id
                    if (!_SyncManager.CreatedIDs.ContainsKey(attendance.ClientID))
                    {
                        // On a conflict, newAttendance is the server's existing record, so its ID
                        // is mapped as well.
                        await _SyncManager.AddCreatedID(attendance.ClientID, newAttendance.ID);
                    }
                }

                await SyncComplete<EventAttendance>(_UserRepository,
                                                    syncItem,
                                                    attendance,
                                                    newAttendance,
                                                    (user, artistID) =>
                                                    {
                                                        var attendances = GetEventList(user, artistID).First(e => e.ID == eventID).Attendances;

                                                        return attendances;
                                                    });

                // On a conflict, the translated eventID fills both ClientID and ID of the refresh
                // message.
                if (!success)
                {
                    // refresh all the objects cache to display the latest data in the app
                    _Messenger.Publish(new EventsUpdatedMessage(this)
                    {
                        ClientID = eventID,
                        ID = eventID
                    });
                }
            }
        }

        /// <summary>
        /// Returns false when the item should be skipped. Events defer entirely to the base check.
        /// Notes and attendances must also pass the base check and must have no later Delete of
        /// their parent event in the remaining queue.
        /// </summary>
        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            // check to see if there are no preceding creates, deletes or updates in the sync machine for this object, as it means this record has been deleted already so we can skip and clear out the queue
            if (syncItem.ItemType == typeof(Event))
            {
                return this.ShouldProcess<Event>(syncItem, remainingSyncItems);
            }
            else if (syncItem.ItemType == typeof(EventNote) ||
                syncItem.ItemType == typeof(EventAttendance))
            {
                // Only the ItemType checks above lead here, so one of the two generic checks
                // always runs before the parent scan.
                var shouldProcess = true;

                if (syncItem.ItemType == typeof(EventNote))
                {
                    shouldProcess = this.ShouldProcess<EventNote>(syncItem,
                                                                  remainingSyncItems);
                }
                else if (syncItem.ItemType == typeof(EventAttendance))
                {
                    shouldProcess = this.ShouldProcess<EventAttendance>(syncItem,
                                                                        remainingSyncItems);
                }

                // if the current item fails we should exit early as the rest of this will result in a fail and be unnecessary
                if (!shouldProcess) { return shouldProcess; }


                // The eventID is not translated through CreatedIDs here, so the scan compares it
                // with both the queued event's ClientID and its ID.
                var eventID = (string)syncItem.Args.eventID;
                // find if the parent event for the note has been deleted later on in the sync queue
                foreach (var item in remainingSyncItems)
                {
                    // Only Delete items for events are considered. An Update of the parent event
                    // later in the queue does not stop the child item.
                    if (item.ItemType == typeof(Event) &&
                        item.UpdateAction == UpdateAction.Delete)
                    {
                        var evnt = GetObject<Event>(item);

                        if (evnt.ClientID == eventID ||
                            evnt.ID == eventID)
                        {
                            return false;
                        }
                    }
                }
            }

            // Any item type not handled above is allowed through.
            return true;
        }
        #endregion
    }
}
