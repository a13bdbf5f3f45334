/*
 * Offers the goal operations of IGoalRepository without ISyncProvider, and adds PublishGoalUpdate,
 * whose id and clientID both default to null.
 */
using Renvevik.App.Core.Models;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface IGoalService
    {
        Task<Goal> CreateGoal(string artistID, Goal goal);
        Task<bool> DeleteGoal(string artistID, string goalID);
        Task<Goal> EditGoal(string artistID, Goal goal);
        /// <summary>
        /// IList is fully qualified because this file has no using directive for
        /// System.Collections.Generic.
        /// </summary>
        Task<System.Collections.Generic.IList<Goal>> GetGoals(string artistID);

        void PublishGoalUpdate(string id = null, string clientID = null);
    }
}
