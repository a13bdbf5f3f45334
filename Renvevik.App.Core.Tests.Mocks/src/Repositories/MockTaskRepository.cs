/*
 * Keeps tasks in memory on the artist objects fetched through the user repository, so creating,
 * editing, deleting and linking change those lists directly. It also acts as a sync provider whose
 * outcome tests control. DoSync counts each call and throws SyncException when it is set.
 * ShouldProcess accepts every item.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Tests.Mocks.Repositories
{
    public class MockTaskRepository : ITaskRepository, ISyncProvider
    {
        #region Data Members

        private IUserRepository _UserRepository;

        #endregion

        #region Public Properties

        /// <summary>
        /// When set, each DoSync call throws this exception after counting the attempt. When null,
        /// sync succeeds.
        /// </summary>
        public Exception SyncException { get; set; }

        /// <summary>
        /// Incremented before the exception check, so failed syncs are counted too.
        /// </summary>
        public int SyncAttempts { get; set; }

        #endregion

        #region Constructors

        public MockTaskRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        #endregion

        #region ITaskRepository

        public async Task<Models.Task> CreateTask(string artistID, Models.Task task)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);
            // Overwrites any ID the caller set with a new GUID string and stores the passed object
            // itself, not a copy.
            task.ID = Guid.NewGuid().ToString();
            artist.Tasks.Add(task);
            return task;
        }

        public async Task<bool> DeleteTask(string artistID, string taskID)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);
            // First throws when no task has the ID, so this method returns true or throws, never
            // false.
            artist.Tasks.Remove(artist.Tasks.First(t => t.ID == taskID));
            return true;
        }

        public async System.Threading.Tasks.Task DoSync(SyncItem syncItem)
        {
            SyncAttempts++;
            if (SyncException == null)
            {
                // Awaiting a completed task gives the success path an await and finishes at once.
                await System.Threading.Tasks.Task.FromResult(0);
            }
            else
            {
                throw SyncException;
            }
        }

        public async Task<Models.Task> EditTask(string artistID, Models.Task task)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);

            // Replaces the task with the matching ID at its existing position, so list order is
            // kept. An unknown ID makes First throw.
            var index = artist.Tasks.IndexOf(artist.Tasks.First(t => t.ID == task.ID));
            artist.Tasks[index] = task;
            return task;
        }

        public async Task<IList<Models.Task>> GetTasks(string artistID)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);
            // Returns the artist's own list, so changes a caller makes to it change the stored
            // tasks.
            return artist.Tasks;
        }

        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            // Every item is processed, whatever else remains queued.
            return true;
        }

        public async Task<Models.Task> LinkResource(string artistID, string taskID, string resourceID)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);
            // An unknown task ID makes First throw before any resource is linked.
            var task = artist.Tasks.First(t => t.ID == taskID);
            // Changes the task held in the artist's list and returns that same instance.
            task.ResourceIDs.Add(resourceID);
            return task;
        }

        public async Task<Models.Task> DeleteResourceLink(string artistID, string taskID, string resourceID)
        {
            var artist = await Utility.GetArtist(_UserRepository, artistID);
            var task = artist.Tasks.First(t => t.ID == taskID);
            task.ResourceIDs.Remove(resourceID);
            return task;
        }

        #endregion
    }
}
