/*
 * Declares goal data access per artist, where DeleteGoal reports its outcome as a bool. Because it
 * extends ISyncProvider, goal sync items are handled here too.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface IGoalRepository : ISyncProvider
    {
        Task<Goal> CreateGoal(string artistID, Goal goal);
        Task<bool> DeleteGoal(string artistID, string goalID);
        Task<Goal> EditGoal(string artistID, Goal goal);
        Task<IList<Goal>> GetGoals(string artistID);
    }
}
