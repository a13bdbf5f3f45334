/*
 * A timestamped text note by a user, synced through SyncObject.
 */
using System;
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Models
{
    public class Note : SyncObject
    {
        public string ID { get; set; }
        public string UserID { get; set; }
		public DateTimeOffset Timestamp { get; set; }
        public string Text { get; set; }

        /// <summary>
        /// True if the ID or the ClientID equals its argument.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }

    /// <summary>
    /// These three subclasses add no members and only give notes distinct types; Opportunity.Notes
    /// uses OpportunityNote.
    /// </summary>
    public class EventNote : Note
    {
    }

    public class OpportunityNote : Note
    {
    }

    public class ContactNote : Note
    {
    }
}
