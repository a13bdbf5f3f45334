// Stands in for Akavache (not served here): the blob cache interface the app's cache manager and mocks hold.
using System;
using System.Collections.Generic;
using System.Reactive;

namespace Akavache
{
    /// <summary>
    /// A key/value store of JSON strings with an optional absolute expiry; typed access is in
    /// JsonSerializationMixin.
    /// </summary>
    public interface IBlobCache
    {
        IObservable<Unit> Insert(string key, string json, string typeName, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Fails with KeyNotFoundException for a missing or expired key.
        /// </summary>
        IObservable<string> Get(string key);

        /// <summary>
        /// Null for a missing or expired key.
        /// </summary>
        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<IEnumerable<string>> GetAllKeys();

        /// <summary>
        /// The JSON of every live entry inserted with this type name.
        /// </summary>
        IObservable<IEnumerable<string>> GetAll(string typeName);

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();
    }
}
