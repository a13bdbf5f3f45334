/*
 * Reads and saves the whole list of notification ints in one call, with no artist or user
 * argument.
 */
using Renvevik.App.Core.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace Renvevik.App.Core.Repositories
{
    public interface INotificationRepository
    {
        Task<IList<int>> GetNotifications();
        Task SaveNotifications(IList<int> notifications);
    }
}
