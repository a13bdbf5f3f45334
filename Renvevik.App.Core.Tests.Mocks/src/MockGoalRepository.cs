/*
 * Keeps an artist's goals in memory for tests by editing the Goals list of the Artist that
 * Utility.GetArtist finds on the user repository's current user. Create gives each goal a new Guid
 * ID, edit replaces a goal in place by ID, delete removes it, and GetGoals returns the live list,
 * so all four see each other's changes.
 */
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Tests.Mocks
{
    public class MockGoalRepository : IGoalRepository
    {
        IUserRepository _UserRepository;

        public MockGoalRepository(IUserRepository userRepository)
        {
            _UserRepository = userRepository;
        }

        public async Task<Goal> CreateGoal(string artistID, Goal goal)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            goal.ID = Guid.NewGuid().ToString();
            artist.Goals.Add(goal);
            return goal;
        }

        /// <summary>
        /// Returns true whenever it returns at all; an unknown goal ID makes First throw
        /// InvalidOperationException instead of yielding false.
        /// </summary>
        public async Task<bool> DeleteGoal(string artistID, string goalID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            artist.Goals.Remove(artist.Goals.First(g => g.ID == goalID));
            return true;
        }

        public Task DoSync(SyncItem syncItem)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps the goal's position in the list: the stored goal with the same ID is swapped for
        /// the passed instance, which later reads then return, while a missing ID makes First
        /// throw.
        /// </summary>
        public async Task<Goal> EditGoal(string artistID, Goal goal)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            int index = artist.Goals.IndexOf(artist.Goals.First(g => g.ID == goal.ID));
            artist.Goals[index] = goal;
            return goal;
        }

        public async Task<IList<Goal>> GetGoals(string artistID)
        {
            var artist = await Mocks.Utility.GetArtist(_UserRepository, artistID);
            return artist.Goals;
        }

        public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
        {
            throw new NotImplementedException();
        }
    }
}
