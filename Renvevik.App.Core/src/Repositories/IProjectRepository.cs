using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    /// <summary>
    /// Declares project data access per artist, where delete takes an extra deleteTasks flag and
    /// returns a bool. The interface is declared without public, so it is visible only inside its
    /// assembly. It extends ISyncProvider.
    /// </summary>
    interface IProjectRepository : ISyncProvider
    {
        Task<Project> CreateProject(string artistID, Project project);
        Task<bool> DeleteProject(string artistID, string projectID, bool deleteTasks);
        Task<Project> EditProject(string artistID, Project project);
        Task<IList<Project>> GetProjects(string artistID);
    }
}
