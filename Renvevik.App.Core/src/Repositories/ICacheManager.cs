/*
 * Declares a cache with two Akavache IBlobCache instances and typed asynchronous add, get, remove
 * and key listing over string keys.
 */
using Akavache;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Repositories
{
    public interface ICacheManager
    {
        IBlobCache MemoryCache { get; }
        IBlobCache Cache { get; }

        Task Add<T>(string key, T obj);
        Task<T> Get<T>(string key);
        Task<IEnumerable<string>> GetAllKeys();
        Task Remove(string key);
    }
}
