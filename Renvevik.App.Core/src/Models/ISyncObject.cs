/*
 * Marks a model that carries a version number and a flag for being synced to the server.
 */
using System;

namespace Renvevik.App.Core.Models
{
    interface ISyncObject
    {
        int Version { get; set; }

        bool SyncedToServer { get; set; }
    }
}
