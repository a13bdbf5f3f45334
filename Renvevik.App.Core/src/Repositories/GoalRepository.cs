/*
 * Keeps an artist's goals on the user object from the user repository, and later replays each
 * queued change against the REST API. The public create, edit and delete methods call the base
 * Save helper with an action kind and a callback that changes the artist's goal list; GetGoals
 * reads that same list. DoSync turns a SyncItem into a POST, PUT or DELETE by its action. A create
 * records the server ID under the goal's client ID, and later updates and deletes of a goal that
 * had no server ID read it back, so a create must sync before them. Every item ends in
 * SyncComplete, and conflicts or missing goals are published as GoalsUpdatedMessage.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
	internal class GoalRepository : BaseRepository, IGoalRepository, ISyncProvider
	{
		private IUserRepository _UserRepository;

		public GoalRepository(IUserRepository userRepository) : base()
		{
			_UserRepository = userRepository;
		}

		public async Task<Goal> CreateGoal(string artistID, Goal goal)
		{
			try
			{
				// Save gets the Create action and a callback that appends the goal to the artist's
				// list; its returned goal is what the caller receives.
				goal = await Save(_UserRepository, artistID, UpdateAction.Create, (user, obj) =>
				{
					var goalList = GetGoalList(user, artistID);
					goalList.Add(obj);
				}, goal);
				return goal;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private async Task<Goal> PostGoal(string artistID, Goal goal)
		{
			try
			{
				var postResult = await _RestClient.Post(GetUrl($"/Artists/{artistID}/Goals"), await GetPostContent(goal));
				goal = await Deserialize<Goal>(postResult);
				return goal;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		public async Task<Goal> EditGoal(string artistID, Goal goal)
		{
			try
			{
				goal = await Save(_UserRepository, artistID, UpdateAction.Update, (user, obj) =>
				{
					var goalList = GetGoalList(user, artistID);
					// The stored goal is found by its server ID and client ID, so one edited
					// before its create synced can still be matched.
					var existingGoal = goalList.FirstOrDefault(g => g.Equals(goal.ID, goal.ClientID));
					goalList[goalList.IndexOf(existingGoal)] = obj;
				}, goal);
				return goal;
			}
			catch (Exception)
			{
				// Any failure in the lookup or the save reaches the caller as null rather than as
				// an exception.
				return null;
			}
		}

		private async Task<Tuple<Goal, SyncStatus>> PutGoal(string artistID, Goal goal)
		{
			try
			{
				// A goal queued before its create reached the server has no ID yet, so it is taken
				// from the ID that DoSync recorded under its client ID after the POST.
				if (string.IsNullOrWhiteSpace(goal.ID))
				{
					goal.ID = _SyncManager.CreatedIDs[goal.ClientID];
				}
				var putResult = await _RestClient.Put(GetUrl($"/Artists/{artistID}/Goals/{goal.ID}"), await GetPostContent(goal));
				var updatedGoal = await Deserialize<Goal>(putResult);
				return new Tuple<Goal, SyncStatus>(updatedGoal, SyncStatus.Success);
			}
			catch (SimpleHttpResponseException ex)
			{
				// On 409 the response body holds the server's copy, which is returned with
				// Conflict so the sync step can use it in place of the local one.
				if (ex.StatusCode == HttpStatusCode.Conflict)
				{
					PublishSyncConflictError("Goal", goal.Type.GetGoalTypeName());
					var existingGoal = await Deserialize<Goal>(ex.Content);
					return new Tuple<Goal, SyncStatus>(existingGoal, SyncStatus.Conflict);
				}
				else if (ex.StatusCode == HttpStatusCode.NotFound)
				{
					// On 404 the goal is gone on the server, so a null goal is returned with
					// NotFound.
					PublishSyncNotFoundError("Goal", goal.Type.GetGoalTypeName());
					return new Tuple<Goal, SyncStatus>(null, SyncStatus.NotFound);
				}
				else
				{
					throw;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public async Task<bool> DeleteGoal(string artistID, string goalID)
		{
			try
			{
				var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
				// If the goal is not stored locally there is nothing to delete, and the call still
				// reports true.
				var goal = GetGoalList(user, artistID).FirstOrDefault(g => g.Equals(goalID, goalID));
				if (goal != null)
				{
					goal = await Save(_UserRepository, artistID, UpdateAction.Delete, (u, obj) =>
					{
						var goalList = GetGoalList(u, artistID);
						var existingGoal = goalList.FirstOrDefault(g => g.Equals(goal.ID, goal.ClientID));
						goalList.Remove(existingGoal);
					}, goal);
					return true;
				}
				else
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// This overload runs only from DoSync and sends the queued delete to the server.
		/// </summary>
		private async Task DeleteGoal(string artistID, Goal goal)
		{
			try
			{
				if(string.IsNullOrWhiteSpace(goal.ID))
				{
					goal.ID = _SyncManager.CreatedIDs[goal.ClientID];
				}
				var deleteResult = await _RestClient.Delete(GetUrl($"/Artists/{artistID}/Goals/{goal.ID}"));
			}
			catch (SimpleHttpResponseException ex)
			{
				// A 404 means the goal is already gone on the server, so it counts as done.
				if (ex.StatusCode == HttpStatusCode.NotFound)
				{
				}
				else
				{
					throw;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public async Task<IList<Goal>> GetGoals(string artistID)
		{
			try
			{
				var user = await _UserRepository.GetUser(DataFetchType.ClientOrServer);
				return GetGoalList(user, artistID);
			}
			catch (Exception)
			{
				return new List<Goal>();
			}
		}

		private IList<Goal> GetGoalList(User user, string artistID = null)
		{
			// First throws if no artist has this ID; the public callers catch that and return
			// false, null or an empty list.
			return user.Artists.First(a => a.ID == artistID).Goals;
		}

		public async Task DoSync(SyncItem syncItem)
		{
			var obj = GetObject<Goal>(syncItem);
			Goal newGoal = null;
			var syncStatus = SyncStatus.Success;
			if (syncItem.UpdateAction == UpdateAction.Create)
			{
				newGoal = await PostGoal(syncItem.ArtistID, obj);
				// Maps the client ID to the new server ID so later queued updates and deletes can
				// build their URLs.
				await _SyncManager.AddCreatedID(obj.ClientID, newGoal.ID);
			}
			else if (syncItem.UpdateAction == UpdateAction.Update)
			{
				var putResult = await PutGoal(syncItem.ArtistID, obj);
				newGoal = putResult.Item1;
				syncStatus = putResult.Item2;
			}
			else if (syncItem.UpdateAction == UpdateAction.Delete)
			{
				await DeleteGoal(syncItem.ArtistID, obj);
			}
			// Runs for every action; after a delete newGoal is still null.
			await SyncComplete(_UserRepository, syncItem, obj, newGoal, GetGoalList);
			if (syncStatus != SyncStatus.Success)
			{
				if (syncStatus == SyncStatus.Conflict)
				{
					// A conflict message carries both IDs so listeners can reload the goal from
					// the server copy; a not-found message carries none.
					_Messenger.Publish(new GoalsUpdatedMessage(this) { ClientID = obj.ClientID, ID = newGoal.ID });
				}
				else if (syncStatus == SyncStatus.NotFound)
				{
					_Messenger.Publish(new GoalsUpdatedMessage(this));
				}
			}
		}

		public bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems)
		{
			// Defers to the base class's generic check for goals.
			return ShouldProcess<Goal>(syncItem, remainingSyncItems);
		}
	}
}
