/*
 * Stands in for the cache manager using two Akavache in-memory blob caches, so tests need no disk
 * storage. Every method works on Cache alone, while MemoryCache is only exposed. The Reactive Linq
 * import lets the code await the observables that Akavache returns.
 */
using System.Reactive.Linq;
using System;
using Akavache;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Tests.Mocks.Repositories
{
    public class MockCacheManager : ICacheManager
    {
        #region Private Fields

        private IBlobCache _MemoryCache;
        private IBlobCache _Cache;

        #endregion

        #region Public Properties

        public IBlobCache MemoryCache
        {
            get { return _MemoryCache; }
            private set { _MemoryCache = value; }
        }

        public IBlobCache Cache
        {
            get { return _Cache; }
            private set { _Cache = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Each instance starts with its own empty caches, so stored values don't carry over
        /// between mock instances.
        /// </summary>
        public MockCacheManager()
        {
            MemoryCache = new InMemoryBlobCache();
            Cache = new InMemoryBlobCache();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts the object under the key and reads it back. Any exception from either step is
        /// caught and dropped, so callers see the task complete either way.
        /// </summary>
        public async System.Threading.Tasks.Task Add<T>(string key, T obj)
        {
            try
            {
                //cache locally
                await Cache.InsertObject(key, obj);
                var cachedVersion = await Cache.GetObject<T>(key);
            }
            catch (Exception ex)
            {
            }
        }

        public async System.Threading.Tasks.Task<T> Get<T>(string key)
        {
            // Unlike Add, any failure from the lookup reaches the caller.
            return await Cache.GetObject<T>(key);
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<string>> GetAllKeys()
        {
            return await Cache.GetAllKeys();
        }

        public async System.Threading.Tasks.Task Remove(string key)
        {
            // Invalidate drops the entry, so later GetAllKeys results no longer list this key.
            await Cache.Invalidate(key);
        }

        #endregion
    }
}
