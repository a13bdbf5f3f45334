/*
 * A numeric goal tracked from an initial value toward a target by a target date, with a history of
 * recorded values. A goal can be linked to a social profile. Goal and GoalHistory are both synced
 * objects, and Type serializes as its enum name.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class Goal : SyncObject
    {
        public string ID { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public GoalType Type { get; set; }
        public int Initial { get; set; }
        public int Target { get; set; }
        public int Current { get; set; }

        public DateTimeOffset TargetDate { get; set; }

        public DateTimeOffset LastUpdated { get; set; }

        public IList<GoalHistory> History { get; set; }

        public DateTimeOffset Timestamp { get; set; }

		/// <summary>
		/// Linked whenever LinkedSocialProfileID is neither null nor empty, so clearing the ID
		/// unlinks the goal.
		/// </summary>
		public bool IsLinkedToSocialProfile { get => !string.IsNullOrEmpty(this.LinkedSocialProfileID); }
		public string LinkedSocialProfileID { get; set; }

        /// <summary>
        /// History starts empty; entries are added only by callers.
        /// </summary>
        public Goal()
        {
            History = new List<GoalHistory>();
        }

        /// <summary>
        /// True when the ID or the ClientID equals its argument; one match is enough.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
    public class GoalHistory : SyncObject
    {
        public DateTimeOffset Date { get; set; }
        public int Current { get; set; }

        public GoalHistory()
        {
        }

        /// <summary>
        /// Assigning the DateTime to the DateTimeOffset property uses the implicit conversion,
        /// which applies the local offset for Local or Unspecified kinds.
        /// </summary>
        public GoalHistory(DateTime date, int current)
        {
            Date = date;
            Current = current;
        }
    }
}
