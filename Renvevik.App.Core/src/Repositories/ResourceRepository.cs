/*
 * Keeps an artist's resources in step between a REST server and the user object cached by the user
 * repository. Text resources, edits and deletes go through the base Save with an UpdateAction and
 * a callback that changes the artist's resource list. Other resource types are POSTed at once and
 * then added to that list. DoSync later replays a queued SyncItem against the server through
 * PostResource, PutResource or the private DeleteResource, then hands the result to SyncComplete.
 * A create records the server ID for its ClientID, and later updates and deletes of a resource
 * with no server ID read it back from _SyncManager.CreatedIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;

namespace Renvevik.App.Core.Repositories
{
    internal class ResourceRepository : BaseRepository, IResourceRepository, ISyncProvider
    {
        /// <summary>
        /// Supplies the cached User whose Artists own the resource lists that the Save callbacks
        /// and CreateResource change.
        /// </summary>
        private IUserRepository _UserRepository;

        public ResourceRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        /// <summary>
        /// Sends a GET for the resource's file and deserializes the response into a File; the catch
        /// rethrows, so HTTP and parse errors reach the caller unchanged.
        /// </summary>
        public async Task<File> GetFile(string artistID, string resourceID)
        {
            try
            {
                var request = GetUrl($"/Artists/{artistID}/Resources/{resourceID}/File");
                var response = await _RestClient.Get(request);
                var file = await Deserialize<File>(response);

                return file;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the artist's own Resources list rather than a copy, so callers that Add, Remove
        /// or assign by index change the cached user directly. First throws
        /// InvalidOperationException when no artist's ID equals artistID, and the default null
        /// matches only an artist whose ID is null.
        /// </summary>
        private IList<Resource> GetResources(User user, string artistID = null)
        {
            var artist = user.Artists.First(a => a.ID == artistID);
            var resources = artist.Resources;
            return resources;
        }

        #region Post/Create Resource

        public async Task<Resource> CreateResource(string artistID, ResourceRequest resourceRequest)
        {
            try
            {
                // Text resources go through Save with UpdateAction.Create. Every other type is
                // POSTed immediately, and the server's returned resource is appended to the cached
                // artist.
                if (resourceRequest.Type == ResourceType.Text)
                {
                    var newResource = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
                    {
                        var resources = GetResources(user, artistID);
                        // Adds the object that Save passes to the callback, not resourceRequest
                        // itself.
                        resources.Add(obj);   
                    }, resourceRequest);
                    return newResource;
                }
                else
                {
                    // upload POST request
                    var resource = await PostResource(artistID, resourceRequest);

                    // add to client user object
                    var user = await _UserRepository.GetUser();
                    var resources = GetResources(user, artistID);
                    resources.Add(resource);
                    return resource;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Posts to the artist's resource collection and returns the server's deserialized copy,
        /// which replaces the argument. CreateResource and the Create branch of DoSync both use it.
        /// </summary>
        private async Task<Resource> PostResource(string artistID, Resource resource)
        {
            try
            {
                var request = GetUrl($"/Artists/{artistID}/Resources");
                var postContent = await GetPostContent(resource);
                var response = await _RestClient.Post(request, postContent);
                resource = await Deserialize<Resource>(response);

                return resource;
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Put/Edit Resource

        public async Task<Resource> EditResource(string artistID, Resource resource)
        {
            try
            {
                var newResource = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
                {
                    var resources = GetResources(user, artistID);
                    // Finds the cached entry through Resource.Equals with the edited resource's ID
                    // and ClientID, then overwrites that slot with the object Save supplies.
                    var index = resources.FirstOrDefault(r => r.Equals(resource.ID, resource.ClientID));
                    resources[resources.IndexOf(index)] = obj;
                }, resource);
                
                return newResource;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the outcome as a status rather than throwing for 409 and 404, so DoSync can
        /// still call SyncComplete and then notify listeners.
        /// </summary>
        private async Task<Tuple<Resource, SyncStatus>> PutResource(string artistID, Resource resource)
        {
            try
            {
                // A resource created offline has no server ID until its create has synced. The ID
                // is then read from the mapping that DoSync stored under its ClientID.
                if (string.IsNullOrWhiteSpace(resource.ID))
                    resource.ID = _SyncManager.CreatedIDs[resource.ClientID];

                var request = GetUrl($"/Artists/{artistID}/Resources/{resource.ID}");
                var postContent = await GetPostContent(resource);
                var response = await _RestClient.Put(request, postContent);
                resource = await Deserialize<Resource>(response);

                return new Tuple<Resource, SyncStatus>(resource, SyncStatus.Success);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.Conflict)
                {
                    PublishSyncConflictError(resource.Type.ToString(), resource.Name);

                    // On 409 the response body is read as the server's current version, and that
                    // version becomes the sync result.
                    var existingResource = await Deserialize<Resource>(ex.Content);
                    return new Tuple<Resource, SyncStatus>(existingResource, SyncStatus.Conflict);
                }
                else if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                    PublishSyncNotFoundError(resource.Type.ToString(), resource.Name);

                    return new Tuple<Resource, SyncStatus>(null, SyncStatus.NotFound);
                }
                // Any other HTTP status leaves this method with its original stack trace.
                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Delete Resource

        /// <summary>
        /// Looks up the resource in the cached user and, if it is found, queues the removal through
        /// Save. It returns true whether or not a match existed, and false if any step throws.
        /// </summary>
        public async Task<bool> DeleteResource(string artistID, string resourceID)
        {
            try
            {
                // check client object to see if resource is pending
                var user = await _UserRepository.GetUser();
                var resources = GetResources(user, artistID);
                // Passes resourceID as both the ID and the ClientID because the caller supplies
                // only one identifier.
                var resource = resources.FirstOrDefault(r => r.Equals(resourceID, resourceID)); // set both to resourceID since we don't have clientID
                if (resource != null)
                {
                    var newResource = await Save(_UserRepository, artistID, UpdateAction.Delete, (u, obj) => {

                        var res = GetResources(u, artistID);
                        var r = res.FirstOrDefault(d => d.Equals(resource.ID, resource.ClientID));
                        res.Remove(r);
                    }, resource);

                    return true;
                }
                else
                {   
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Server-side delete used by DoSync. A 404 is ignored, so deleting a resource that is
        /// already gone counts as done.
        /// </summary>
        private async Task DeleteResource(string artistID, Resource resource)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(resource.ID))
                    resource.ID = _SyncManager.CreatedIDs[resource.ClientID];

                var url = GetUrl($"/Artists/{artistID}/Resources/{resource.ID}");
                var response = await _RestClient.Delete(url);
            }
            catch (SimpleHttpResponseException ex)
            {
                if (ex.StatusCode == HttpStatusCode.NotFound)
                {
                }
                else
                {
                    throw;
                }
            }
            catch
            {
                throw;
            }
        }

        #endregion
        
        #region Tag

        /// <summary>
        /// Adds the tag on the server straight away; the returned resource is not written back into
        /// the cached user.
        /// </summary>
        public async Task<Resource> CreateTag(string artistID, string resourceID, string tag)
        {
            return await PostTag(artistID, resourceID, tag);
        }

        private async Task<Resource> PostTag(string artistID, string resourceID, string tag)
        {
            try
            {
                var url = GetUrl($"/Artists/{artistID}/Resources/{resourceID}/Tags");
                var postContent = await GetPostContent(tag);
                var response = await _RestClient.Post(url, postContent);
                var resource = await Deserialize<Resource>(response);
                return resource;
            }
            catch
            {
                throw;
            }
        }

        public async Task<Resource> DeleteTag(string artistID, string resourceID, string tag)
        {
            try
            {
                // The tag is placed into the URL path as given.
                var url = GetUrl($"/Artists/{artistID}/Resources/{resourceID}/Tags/{tag}");
                var response = await _RestClient.Delete(url);
                var resource = await Deserialize<Resource>(response);
                return resource;
            }
            catch
            {
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Runs one queued change against the server. newResource stays null for deletes, and
        /// syncStatus stays Success except when an update meets 409 or 404.
        /// </summary>
        public async Task DoSync(SyncItem syncItem)
        {
            var resource = GetObject<Resource>(syncItem);
            Resource newResource = null;
            var syncStatus = SyncStatus.Success;

            if (syncItem.UpdateAction == UpdateAction.Create)
            {
                newResource = await PostResource(syncItem.ArtistID, resource);
                // Stores the ClientID-to-server-ID mapping that PutResource and DeleteResource
                // need for resources that are still unsynced.
                await _SyncManager.AddCreatedID(resource.ClientID, newResource.ID);
            }
            else if (syncItem.UpdateAction == UpdateAction.Update)
            {
                var putResult = await PutResource(syncItem.ArtistID, resource);
                newResource = putResult.Item1;
                syncStatus = putResult.Item2;
            }
            else if (syncItem.UpdateAction == UpdateAction.Delete)
            {
                await DeleteResource(syncItem.ArtistID, resource);
            }

            // The selector gives SyncComplete the same live artist list that the Save callbacks
            // modify.
            await SyncComplete(_UserRepository, syncItem, resource, newResource, 
                (user, artistID) => GetResources(user, artistID));

            if (syncStatus != SyncStatus.Success)
            {
                if (syncStatus == SyncStatus.Conflict)
                {
                    // On a conflict, newResource is the server's existing version, so listeners
                    // get its server ID together with the local ClientID.
                    _Messenger.Publish(new ResourcesUpdatedMessage(this) { ClientID = resource.ClientID, ID = newResource.ID });
                }
                else if (syncStatus == SyncStatus.NotFound)
                {
                    // On 404 no resource came back, so the message carries no IDs.
                    _Messenger.Publish(new ResourcesUpdatedMessage(this));
                }
            }
        }

        /// <summary>
        /// Hands the decision to the base class's generic ShouldProcess for the Resource type.
        /// </summary>
        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            return ShouldProcess<Resource>(syncItem, remainingSyncItems);
        }
    }
}
