/*
 * Goal operations for an artist are passed through to the goal repository: create, edit, delete
 * and list. The service keeps no state of its own besides its two injected dependencies.
 * PublishGoalUpdate is separate from the repository calls, so a caller sends it after a change
 * when listeners need to reload goals.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using MvvmCross.Plugin.Messenger;

using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Services
{
    internal class GoalService : IGoalService
    {
        #region fields

        private IMvxMessenger _Messenger;
        private IGoalRepository _GoalRepository;

        #endregion

        #region initialization

        public GoalService(IMvxMessenger messenger, IGoalRepository goalRepository)
        {
            _Messenger = messenger;
            _GoalRepository = goalRepository;
        }

        #endregion

        #region public interface
        
        #region updates

        public async Task<Goal> CreateGoal(string artistID, Goal goal)
        {
            return await _GoalRepository.CreateGoal(artistID, goal);
        }

        /// <summary>
        /// Unlike the finance deletes, this passes back the repository's boolean result rather than
        /// returning nothing.
        /// </summary>
        public async Task<bool> DeleteGoal(string artistID, string goalID)
        {
            return await _GoalRepository.DeleteGoal(artistID, goalID);
        }

        public async Task<Goal> EditGoal(string artistID, Goal goal)
        {
            return await _GoalRepository.EditGoal(artistID, goal);
        }

        #endregion

        #region retrievals
        
        /// <summary>
        /// Each call reads from the repository again; no goals are cached here.
        /// </summary>
        public async Task<IList<Goal>> GetGoals(string artistID)
        {
            return await _GoalRepository.GetGoals(artistID);
        }

        #endregion

        #region messages

        /// <summary>
        /// Both identifiers default to null and are copied onto the message as given, with this
        /// service as the sender.
        /// </summary>
        public void PublishGoalUpdate(string id = null, string clientID = null)
        {
            GoalsUpdatedMessage goalsUpdatedMessage = new GoalsUpdatedMessage(this);
            goalsUpdatedMessage.ID = id;
            goalsUpdatedMessage.ClientID = clientID;
            _Messenger.Publish(goalsUpdatedMessage);
        }

        #endregion

        #endregion
    }
}
