/*
 * Describes outbound and inbound sync, each returning a bool, plus initialisation, logout and
 * clearing the sync queue.
 */
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface ISyncService
    {
        bool Initialised { get; }

        bool HaveItemsToSync { get; }

        Task Initialise();

        Task Logout();

        Task<bool> SyncOutbound();

        Task<bool> SyncInbound();

        Task ClearSyncQueue();
    }
}
