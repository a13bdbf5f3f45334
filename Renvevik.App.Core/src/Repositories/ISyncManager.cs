/*
 * Declares the owner of the sync queue. It is initialised for a user ID with an optional Rx
 * scheduler, takes new SyncItems, starts and clears syncing, and records created ID pairs and
 * version numbers that it exposes as collections.
 */
using Renvevik.App.Core.Common;
using Renvevik.App.Core.Common.Enums;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Services;
using MvvmCross.IoC;
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface ISyncManager
    {
        bool HaveItems { get; }
        SyncError Error { get; }
        Action<bool> InitialisedAction { get; set; }

        /// <summary>
        /// The scheduler defaults to null, so callers may leave it out.
        /// </summary>
        Task Initialise(string userID, IScheduler scheduler = null);
        Task Logout(bool clearCache = true);
        Task StartSync();
        void AddNewSyncItem(SyncItem syncItem);
        Task ClearSyncQueue();
        Task AddCreatedID(string clientID, string serverID);
        /// <summary>
        /// Version numbers are keyed by the model Type as well as the client ID.
        /// </summary>
        Task AddVersionNumber(Type type, string clientID, int versionNumber);

        /// <summary>
        /// Holds string pairs, while AddCreatedID takes a clientID and a serverID.
        /// </summary>
        Dictionary<string, string> CreatedIDs { get; }
        List<VersionNumber> VersionNumbers { get; }
    }
}
