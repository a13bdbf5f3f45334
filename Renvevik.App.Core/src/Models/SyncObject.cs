/*
 * Sync bookkeeping shared by models. PrepareForSync marks an object as not yet synced and records
 * the given action. It keeps an existing ClientID and creates a GUID only when none is set, so
 * repeated calls keep the same identity. Version is left unchanged.
 */
using System;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json;

namespace Renvevik.App.Core.Models
{
	public interface ISyncObject
	{
		string ClientID { get; set; }
		int Version { get; set; }
		bool SyncedToServer { get; set; }
		UpdateAction UpdateAction { get; set; }
	}

	public abstract class SyncObject : ISyncObject
	{
		public string ClientID { get; set; }
		public int Version { get; set; }
		public bool SyncedToServer { get; set; }
		public UpdateAction UpdateAction { get; set; }

		internal void PrepareForSync(UpdateAction updateAction)
		{
			ClientID = ClientID ?? Guid.NewGuid().ToString();
			SyncedToServer = false;
			UpdateAction = updateAction;
		}
	}
}
