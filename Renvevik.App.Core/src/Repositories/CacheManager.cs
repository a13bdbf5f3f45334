/*
 * Wraps Akavache's per-user persistent cache so callers can store, read, list and remove objects
 * by string key, with each Akavache observable awaited as a task.
 */
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using JetBrains.Annotations;

namespace Renvevik.App.Core.Repositories
{
    [UsedImplicitly]
    internal class CacheManager : ICacheManager
    {

        public IBlobCache MemoryCache => BlobCache.InMemory;

        public IBlobCache Cache => BlobCache.UserAccount;

        /// <summary>
        /// Any exception from the insert is swallowed, so a failed write goes unnoticed and a later
        /// Get for that key can fail.
        /// </summary>
        public async Task Add<T>(string key, T obj)
        {
            try
            {
                await Cache.InsertObject(key, obj);
            }
            catch
            {
                // ignore
            }
        }

        /// <summary>
        /// Unlike Add, errors such as a missing key propagate to the caller.
        /// </summary>
        public async Task<T> Get<T>(string key)
        {
            return await Cache.GetObject<T>(key);
        }

        public async Task<IEnumerable<string>> GetAllKeys()
        {
            return await Cache.GetAllKeys();
        }

        public async Task Remove(string key)
        {
            await Cache.Invalidate(key);
        }
    }
}
