/*
 * Base contract for the event, finance, goal, project, resource and task repositories.
 * ShouldProcess looks at one item together with the items still queued, and DoSync carries out the
 * item.
 */
using Renvevik.App.Core.Models;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface ISyncProvider
    {
        Task DoSync(SyncItem syncItem);
        bool ShouldProcess(SyncItem syncItem, IEnumerable<SyncItem> remainingSyncItems);
    }
}
