// Stands in for Akavache (not served here): the typed extension methods the app's repositories call on a blob cache.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Objects are stored as JSON (Newtonsoft, no type names) under their key as given. Writes and
    /// invalidations happen when called, even if the result is never subscribed; reads happen on
    /// subscription.
    /// </summary>
    public static class JsonSerializationMixin
    {
        private static readonly JsonSerializerSettings _Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };

        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            string json;
            try
            {
                json = JsonConvert.SerializeObject(value, _Settings);
            }
            catch (Exception ex)
            {
                return Observable.Throw<Unit>(ex);
            }
            return blobCache.Insert(key, json, typeof(T).ToString(), absoluteExpiration);
        }

        /// <summary>
        /// Fails with KeyNotFoundException for a missing or expired key.
        /// </summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(json => JsonConvert.DeserializeObject<T>(json, _Settings));
        }

        public static IObservable<IEnumerable<T>> GetAllObjects<T>(this IBlobCache blobCache)
        {
            return blobCache.GetAll(typeof(T).ToString())
                .Select(all => all.Select(json => JsonConvert.DeserializeObject<T>(json, _Settings)).ToList());
        }

        /// <summary>
        /// The cached object, or else the fetched one, which is then stored.
        /// </summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.FromAsync(async () =>
            {
                if (await blobCache.GetCreatedAt(key) != null)
                {
                    return await blobCache.GetObject<T>(key);
                }
                var fetched = await fetchFunc();
                await blobCache.InsertObject(key, fetched, absoluteExpiration);
                return fetched;
            });
        }

        /// <summary>
        /// Emits the cached object if there is one, then fetches, stores and emits a fresh one when
        /// nothing is cached or fetchPredicate(time cached) is true. A failed fetch after a cached
        /// object just ends the sequence; with nothing cached it is the sequence's error. Each
        /// subscription reads and fetches on its own.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.Create<T>(async observer =>
            {
                var createdAt = await blobCache.GetCreatedAt(key);
                if (createdAt.HasValue)
                {
                    observer.OnNext(await blobCache.GetObject<T>(key));
                    if (fetchPredicate != null && !fetchPredicate(createdAt.Value))
                    {
                        observer.OnCompleted();
                        return;
                    }
                }

                T fetched;
                try
                {
                    fetched = await fetchFunc();
                    await blobCache.InsertObject(key, fetched, absoluteExpiration);
                }
                catch (Exception ex)
                {
                    if (createdAt.HasValue)
                    {
                        observer.OnCompleted();
                        return;
                    }
                    try
                    {
                        observer.OnError(ex);
                    }
                    catch
                    {
                        // An observer without an error handler rethrows here, on a pool thread,
                        // which would end the process.
                    }
                    return;
                }
                observer.OnNext(fetched);
                observer.OnCompleted();
            });
        }

        public static IObservable<Unit> InvalidateObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Invalidate(key);
        }
    }
}
