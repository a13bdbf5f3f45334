/*
 * Declares artist-scoped task operations: listing, creating, editing and deleting tasks, linking
 * or unlinking resources, and publishing task update notices.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface ITaskService
    {
        /// <summary>
        /// Models.Task is written out in full because the System.Threading.Tasks Task type is also
        /// in scope in this file.
        /// </summary>
        Task<Models.Task> CreateTask(string artistID, Models.Task task);

        Task<bool> DeleteTask(string artistID, string taskID);

        Task<Models.Task> EditTask(string artistID, Models.Task task);

        Task<IList<Models.Task>> GetTasks(string artistID);

        Task<Models.Task> LinkResource(string artistID, string taskID, string resourceID);

        Task<Models.Task> DeleteResourceLink(string artistID, string taskID, string resourceID);

        void PublishTaskUpdate(string id = null, string clientID = null);
    }
}
