/*
 * Offers the project operations of IProjectRepository, but public and without ISyncProvider, and
 * adds PublishProjectUpdate.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IProjectService
    {
        Task<Project> CreateProject(string artistID, Project project);
        Task<bool> DeleteProject(string artistID, string projectID, bool deleteTasks);
        Task<Project> EditProject(string artistID, Project project);
        Task<IList<Project>> GetProjects(string artistID);
        /// <summary>
        /// Both IDs default to null, as in the other publish calls.
        /// </summary>
        void PublishProjectUpdate(string id = null, string clientID = null);
    }
}
