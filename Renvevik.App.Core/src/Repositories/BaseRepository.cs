/*
 * Shared plumbing for repositories. It resolves the messenger, REST client and sync manager from
 * the MvvmCross IoC container, builds API URLs and runs JSON work on the thread pool. It also
 * carries the offline-first write path. Save applies a change to the cached user and queues a
 * SyncItem. During sync, ShouldProcess skips queued items superseded by later ones, GetObject
 * rebuilds items with the newest known version, and SyncComplete puts the server's result into the
 * cache. Save and SyncComplete share one static lock around their cache read-modify-write, so
 * those steps never interleave across repository instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvevik.App.Core.Repositories
{
    abstract class BaseRepository
    {
        /// <summary>
        /// Static, so a single lock covers every repository instance, not one lock per instance.
        /// </summary>
        internal static readonly Akavache.Sqlite3.Internal.AsyncLock _UserAsyncLock = new Akavache.Sqlite3.Internal.AsyncLock();

        internal IRestClient _RestClient;
        /// <summary>
        /// Filled by ShouldProcess when a Create is dropped because a later Delete exists, so that
        /// Delete is skipped too; entries are never removed here.
        /// </summary>
        protected List<string> _SyncIgnoreClientIDs;
        protected IMvxMessenger _Messenger;
        protected ISyncManager _SyncManager;

        /// <summary>
        /// All three services must be registered in the IoC container before any repository is
        /// constructed, or Resolve fails here.
        /// </summary>
        public BaseRepository()
        {
            _SyncIgnoreClientIDs = new List<string>();

            _Messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _RestClient = Mvx.IoCProvider.Resolve<IRestClient>();
            _SyncManager = Mvx.IoCProvider.Resolve<ISyncManager>();
        }

        protected string GetUrl(string path)
        {
            // Plain concatenation, so path must begin with "/". For example, "/Artists/42" is
            // appended directly to the base URL.
            return Constants.BaseUrlAPI + path;
        }

        internal async static Task<HttpContent> GetPostContent(object data)
        {
            var dataSerialised = await Serialize(data);
            return new StringContent(dataSerialised, Encoding.UTF8, "application/json");
        }

        internal async static Task<string> Serialize(object data)
        {
            // Task.Run moves the JSON conversion off the calling thread.
            return await Task.Run(() => JsonConvert.SerializeObject(data));
        }

        internal async Task<T> Deserialize<T>(string data)
        {
            return await Task.Run(() => JsonConvert.DeserializeObject<T>(data));
        }

        /// <summary>
        /// Offline-first write: it marks the object, applies saveAction to the cached user under
        /// the shared lock, saves the cache, then queues a SyncItem. It returns the local object at
        /// once rather than a server copy.
        /// </summary>
        protected async Task<T> Save<T>(IUserRepository userRepository, string artistID, UpdateAction updateAction, Action<User, T> saveAction, T obj, dynamic args = null) where T : SyncObject
        {
            try
            {
                // Runs before the object is stored or queued, so both the cache and the SyncItem
                // see its prepared state.
                obj.PrepareForSync(updateAction);

                // Lock user cache until once complete
                using (await _UserAsyncLock.LockAsync())
                {
                    var user = await userRepository.GetUser(DataFetchType.ClientOrServer);

                    // Update user
                    saveAction(user, obj);
                    await userRepository.SaveUserCache(user);
                }

                // Spit off request to API to happen async
                _SyncManager.AddNewSyncItem(GetSyncItem(artistID, obj, args));

                // The server request has only been queued at this point; its outcome is handled
                // later through SyncComplete.
                return obj;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private SyncItem GetSyncItem<T>(string artistID, T obj, dynamic args = null) where T : SyncObject
        {
            // Records the runtime type of obj, which ShouldProcess later compares against
            // typeof(T).
            return new SyncItem(obj.UpdateAction, artistID, obj.GetType(), obj, args);
        }

        /// <summary>
        /// Does nothing for deletes. For other actions, a non-null newItem replaces the cached item
        /// with the same ClientID, and a null newItem removes that item.
        /// </summary>
        protected async Task SyncComplete<T>(IUserRepository userRepository, SyncItem syncItem, T oldItem, T newItem, Func<User, string, IList<T>> getListFunc) where T : SyncObject
        {
            if (syncItem.UpdateAction != UpdateAction.Delete)
            {
                // We need to set the IDs on the original entities so that they get updated in place with
                // their IDs.
                if (newItem != null)
                {
                    // The server copy takes over the original ClientID so the lookup below finds
                    // the cached entry it replaces.
                    newItem.ClientID = oldItem.ClientID;
                    newItem.SyncedToServer = true;
                    // Stores the server's version so CheckVersionNumber can raise the version of
                    // items still in the queue.
                    await _SyncManager.AddVersionNumber(typeof(T), newItem.ClientID, newItem.Version);
                }

                // Lock user cache until once complete
                using (await _UserAsyncLock.LockAsync())
                {
                    // Get current user and update cache with updated object.
                    var user = await userRepository.GetUser(DataFetchType.ClientOrServer);
                    IList<T> items = getListFunc(user, syncItem.ArtistID);

                    var existingItem = items.FirstOrDefault(t => t.ClientID == oldItem.ClientID);
                    // If the item is no longer in the cache, the list is left unchanged but the
                    // user is still saved.
                    if (existingItem != null)
                    {
                        if (newItem != null)
                        {
                            // Replace existing entity
                            items[items.IndexOf(existingItem)] = newItem;
                        }
                        else
                        {
                            items.Remove(existingItem);
                        }
                    }

                    await userRepository.SaveUserCache(user);
                }
            }
        }

        protected T GetObject<T>(SyncItem item) where T : SyncObject
        {
            // The queued SyncObject must be a JObject, or this cast throws.
            T obj = ((JObject)item.SyncObject).ToObject<T>();
            CheckVersionNumber(obj);

            return obj;
        }

        /// <summary>
        /// Returns false when a queued item is made redundant by a later one of the same type and
        /// ClientID. For the queue Create A, Update A, Delete A: the Create sees the Delete, adds A
        /// to the ignore list and returns false. The Update also sees the Delete and returns false.
        /// The Delete is then skipped because A is in the ignore list.
        /// </summary>
        protected bool ShouldProcess<T>(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems) where T : SyncObject
        {
            var item = GetObject<T>(syncItem);

            if (_SyncIgnoreClientIDs.Contains(item.ClientID))
                return false;

            var type = typeof(T);

            if (syncItem.UpdateAction == UpdateAction.Create)
            {
                foreach (var nextItem in remainingSyncItems)
                {
                    if (nextItem.ItemType != type)
                        continue;

                    var nextItemConverted = GetObject<T>(nextItem);

                    if (nextItemConverted.UpdateAction == UpdateAction.Delete && item.ClientID == nextItemConverted.ClientID)
                    {
                        // If a later operation is to DELETE, no point adding
                        _SyncIgnoreClientIDs.Add(item.ClientID);
                        return false;
                    }
                }
            }
            else if (syncItem.UpdateAction == UpdateAction.Update)
            {
                foreach (var nextItem in remainingSyncItems)
                {
                    if (nextItem.ItemType != type)
                        continue;

                    var nextItemConverted = GetObject<T>(nextItem);

                    if (nextItemConverted.UpdateAction == UpdateAction.Update && item.ClientID == nextItemConverted.ClientID)
                    {
                        // If a later operation is to UPDATE, no point updating
                        return false;
                    }
                    if (nextItemConverted.UpdateAction == UpdateAction.Delete && item.ClientID == nextItemConverted.ClientID)
                    {
                        // If a later operation is to DELETE, no point updating
                        return false;
                    }
                }
            }

            // Reached by every Delete whose ClientID is not ignored, and by any Create or Update
            // with no superseding later item.
            return true;
        }

        /// <summary>
        /// Only ever raises the version. A stored 5 over an object's 3 sets it to 5, while a stored
        /// 2 leaves 3 as it is.
        /// </summary>
        private void CheckVersionNumber(SyncObject obj)
        {
            var type = obj.GetType();
            // Matches on both ClientID and runtime type, so items of different types that share a
            // ClientID do not affect each other.
            var versionNumber = _SyncManager.VersionNumbers.Find(v => v.ClientID == obj.ClientID && v.Type == type);

            if (versionNumber != null && versionNumber.Version > obj.Version)
            {
                obj.Version = versionNumber.Version;
            }
        }

        protected void PublishSyncConflictError(string objectType, string identifier)
        {
            // The message uses HTML line breaks, and identifier is inserted between single quotes.
            _Messenger.Publish(new AlertMessage(this)
            {
                Type = RequestErrorType.Conflict,
                Title = "Unable to sync changes",
                Message = "Sorry, we can't sync your changes for " + objectType + " '" + identifier + "' as a more recent version already exists on the server. <br /><br />We've updated this " + objectType + " to the most recent version."
            });
        }

        protected void PublishSyncNotFoundError(string objectType, string identifier)
        {
            // objectType is lowercased only in the middle clause, so "Artist" reads "the artist
            // has already been deleted".
            _Messenger.Publish(new AlertMessage(this)
            {
                Type = RequestErrorType.Other,
                Title = "Unable to sync changes",
                Message = "Sorry, we can't sync your changes for " + objectType + " '" + identifier + "' as the " + objectType.ToLower() + " has already been deleted. <br /><br />We've removed this " + objectType + "."
            });
        }
    }
}
