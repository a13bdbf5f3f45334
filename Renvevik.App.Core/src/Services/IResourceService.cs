/*
 * Declares operations on an artist's resources, each keyed by artist ID: fetching a file,
 * creating, editing and deleting resources, adding and removing tags, checking a user's access,
 * and publishing update notices.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IResourceService
    {
        Task<File> GetFile(string artistID, string resourceID);

        Task<Resource> CreateResource(string artistID, ResourceRequest resourceRequest);

        Task<Resource> EditResource(string artistID, Resource resource);

        Task<bool> DeleteResource(string artistID, string resourceID);

        Task<Resource> CreateTag(string artistID, string resourceID, string tag);

        Task<Resource> DeleteTag(string artistID, string resourceID, string tag);

        /// <summary>
        /// Unlike the other data calls, this returns a bool directly rather than a Task, and it
        /// takes a resource the caller already holds.
        /// </summary>
        bool CanAccessResource(Resource resource, string userID);

        void PublishResourceUpdate(string id = null, string clientID = null);

        void PublishTagsUpdate(List<string> tags);
    }
}
