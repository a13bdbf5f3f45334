/*
 * Wraps the resource repository and adds a small in-memory cache of fetched files. GetFile keeps
 * at most five files keyed by resource ID, evicting them in insertion order through a queue that
 * mirrors the dictionary's keys. Cached files are returned without asking the repository again.
 * The other calls pass straight through, and change notifications go out through the messenger.
 */
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System.Collections.Generic;

namespace Renvevik.App.Core.Services
{
    class ResourceService : IResourceService
    {
        IMvxMessenger _Messenger;
        IResourceRepository _ResourceRepository;
        /// <summary>
        /// Holds at most five entries after each GetFile. Each key added here is also enqueued in
        /// _CachedFileKeys, in the order it was added.
        /// </summary>
        Dictionary<string, File> _CachedFiles;
        /// <summary>
        /// The key dequeued first is the oldest cached file, regardless of how recently it was
        /// read.
        /// </summary>
        Queue<string> _CachedFileKeys;

        public ResourceService(IMvxMessenger messenger, IResourceRepository resourceRepository)
        {
            _Messenger = messenger;
            _ResourceRepository = resourceRepository;

            _CachedFiles = new Dictionary<string, File>();
            _CachedFileKeys = new Queue<string>();
        }

        /// <summary>
        /// The cache is keyed on resourceID alone; artistID is used only for the repository fetch
        /// on a miss.
        /// </summary>
        public async Task<File> GetFile(string artistID, string resourceID)
        {
            if (_CachedFiles.ContainsKey(resourceID))
            {
                return _CachedFiles[resourceID];
            }

            File file = await _ResourceRepository.GetFile(artistID, resourceID);

            // Two fetches of the same ID can overlap, since both miss the cache; the later one
            // returns its file without adding it.
            if (_CachedFiles.ContainsKey(resourceID))
            {
                return file;
            }

            _CachedFiles.Add(resourceID, file);
            _CachedFileKeys.Enqueue(resourceID);

            // For example, caching a sixth distinct ID makes the count 6, so the first ID added is
            // dequeued and removed, bringing the count back to five.
            if (_CachedFiles.Count > 5)
            {
                _CachedFiles.Remove(_CachedFileKeys.Dequeue());
            }

            return file;
        }

        public async Task<Resource> CreateResource(string artistID, ResourceRequest resourceRequest)
        {
            return await _ResourceRepository.CreateResource(artistID, resourceRequest);
        }

        public async Task<Resource> EditResource(string artistID, Resource resource)
        {
            return await _ResourceRepository.EditResource(artistID, resource);
        }

        public async Task<bool> DeleteResource(string artistID, string resourceID)
        {
            return await _ResourceRepository.DeleteResource(artistID, resourceID);
        }

        public async Task<Resource> CreateTag(string artistID, string resourceID, string tag)
        {
            return await _ResourceRepository.CreateTag(artistID, resourceID, tag);
        }

        public async Task<Resource> DeleteTag(string artistID, string resourceID, string tag)
        {
            return await _ResourceRepository.DeleteTag(artistID, resourceID, tag);
        }

        /// <summary>
        /// A resource is accessible when it is public or was created by the given user. Any other
        /// visibility is open only to its creator.
        /// </summary>
        public bool CanAccessResource(Resource resource, string userID)
        {
            return resource.Visibility == ResourceVisibility.Public || resource.CreatedBy == userID;
        }

        #region IResourceService Methods
        
        public void PublishResourceUpdate(string id = null, string clientID = null)
        {
            ResourcesUpdatedMessage message = new ResourcesUpdatedMessage(this);
            message.ID = id;
            message.ClientID = clientID;

            _Messenger.Publish(message);
        }

        /// <summary>
        /// The whole tag list is sent in the message as given.
        /// </summary>
        public void PublishTagsUpdate(List<string> tags)
        {
            TagsUpdatedMessage message = new TagsUpdatedMessage(this);
            message.Tags = tags;

            _Messenger.Publish(message);
        }

        #endregion
    }
}
