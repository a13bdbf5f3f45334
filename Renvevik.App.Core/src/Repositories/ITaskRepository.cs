/*
 * Declares task data access per artist, including resource link and unlink calls that return the
 * updated task, and extends ISyncProvider. Models.Task is written out in full because bare Task
 * here resolves to System.Threading.Tasks.Task from the using directive.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface ITaskRepository : ISyncProvider
    {
        Task<Models.Task> CreateTask(string artistID, Models.Task task);
        Task<bool> DeleteTask(string artistID, string taskID);
        Task<Models.Task> EditTask(string artistID, Models.Task task);
        Task<IList<Models.Task>> GetTasks(string artistID);
        Task<Models.Task> LinkResource(string artistID, string taskID, string resourceID);
        Task<Models.Task> DeleteResourceLink(string artistID, string taskID, string resourceID);
    }
}
