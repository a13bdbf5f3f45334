/*
 * A named project with its creator and creation date, synced through SyncObject.
 */
using System;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.Models
{
    public class Project : SyncObject 
    {
		public string ID { get; set; }
        public string Name { get; set; }
		public DateTimeOffset CreatedDate { get; set; }
		public string CreatedBy { get; set; }
		public string Description { get; set; }

		public Project() { }
		/// <summary>
		/// Matches on the server ID or the ClientID; either one equal to its argument is enough.
		/// </summary>
		public bool Equals(string id, string clientID)
		{
			return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
		}
    }
}
