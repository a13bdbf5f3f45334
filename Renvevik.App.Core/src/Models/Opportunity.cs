/*
 * A tracked opportunity with a status, an optional follow-up date, a linked task ID and notes,
 * synced through SyncObject. Status serializes as its enum name.
 */
using System;
using System.Collections.Generic;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class Opportunity : SyncObject
    {
        public string ID { get; set; }
		public DateTimeOffset DateAdded { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Nullable, so an opportunity can exist with no follow-up date set.
        /// </summary>
        public DateTimeOffset? FollowUpDate { get; set; }
		[JsonConverter(typeof(StringEnumConverter))]
		public OpportunityStatus Status { get; set; }
		public string TaskID { get; set; }
		/// <summary>
		/// No constructor sets Notes, so it stays null until it is assigned or deserialized.
		/// </summary>
		public IList<OpportunityNote> Notes { get; set; }

        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
