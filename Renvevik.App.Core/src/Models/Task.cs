/*
 * A synced to-do item with a status, dates, optional recurrence, priority, assignees, linked
 * resources and a project. Mine decides whether the task belongs to the user held by
 * UserProfile.Instance.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
	public class Task : SyncObject
	{
		public string ID { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public TaskStatus Status { get; set; }

		public string Name { get; set; }
		public DateTimeOffset CreatedDate { get; set; }
		public DateTimeOffset DueDate { get; set; }
		/// <summary>
		/// Nullable, so a task can have no completion date recorded.
		/// </summary>
		public DateTimeOffset? CompletedDate { get; set; }

		[JsonConverter(typeof(StringEnumConverter))]
		public TaskRecurrence? Recurrence { get; set; }

		public string Description { get; set; }
		public bool HighPriority { get; set; }
		public IList<string> UserIDs { get; set; } // Users this task is assigned to (if any)

		/// <summary>
		/// True for an unassigned task (empty UserIDs) or when UserIDs contains
		/// UserProfile.Instance.User.ID. It reads that shared instance on every call, so the user
		/// must already be loaded. Example: UserIDs ["a"] with user "b" gives false. It is excluded
		/// from JSON.
		/// </summary>
		[JsonIgnore]
		public bool Mine
		{
			get
			{
				return this.UserIDs.Count == 0 || this.UserIDs.Contains(UserProfile.Instance.User.ID);
			}
		}
        public string CreatedFromID { get; set; }
		public IList<string> ResourceIDs { get; set; }

		public string ProjectID { get; set; }

		/// <summary>
		/// Both lists start empty, so a new task counts as Mine for any user.
		/// </summary>
		public Task()
		{
			UserIDs = new List<string>();
			ResourceIDs = new List<string>();
		}
		/// <summary>
		/// True if the ID or the ClientID equals its argument; one match is enough.
		/// </summary>
		public bool Equals(string id, string clientID)
		{
			return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
		}
	}

}
