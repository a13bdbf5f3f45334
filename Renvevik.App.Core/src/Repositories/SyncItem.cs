/*
 * Records one pending change for the sync queue: the update action, artist ID, model type, the
 * changed object and extra arguments, stamped with the local time it was created.
 */
using System;
using Renvevik.App.Core.Common.Enums;

namespace Renvevik.App.Core.Repositories
{
    public class SyncItem
    {
        public UpdateAction UpdateAction { get; set; }
        public string ArtistID { get; set; }
        public Type ItemType { get; set; }
        /// <summary>
        /// SyncManager replaces this with a JSON copy when queuing the item, and ItemType selects
        /// the provider that syncs it.
        /// </summary>
        public object SyncObject { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public dynamic Args { get; set; }

        public SyncItem()
        {
            Timestamp = DateTimeOffset.Now;
        }

        public SyncItem(UpdateAction updateAction, string artistID, Type itemType, object syncObject, object args)
        {
            UpdateAction = updateAction;
            ArtistID = artistID;
            ItemType = itemType;
            SyncObject = syncObject;
            Args = args;
            Timestamp = DateTimeOffset.Now;
        }
    }
}
