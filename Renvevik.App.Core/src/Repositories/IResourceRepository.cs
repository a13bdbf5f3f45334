using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Declares resource data access per artist: fetch a resource's File, create a resource from a
    /// ResourceRequest, edit, delete, and add or remove a single tag. The tag calls return the
    /// updated Resource. It also extends ISyncProvider.
    /// </summary>
    public interface IResourceRepository : ISyncProvider
    {
        Task<File> GetFile(string artistID, string resourceID);
        Task<Resource> CreateResource(string artistID, ResourceRequest resourceRequest);
        Task<Resource> EditResource(string artistID, Resource resource);
        Task<bool> DeleteResource(string artistID, string resourceID);
        Task<Resource> CreateTag(string artistID, string resourceID, string tag);
        Task<Resource> DeleteTag(string artistID, string resourceID, string tag);
    }
}
