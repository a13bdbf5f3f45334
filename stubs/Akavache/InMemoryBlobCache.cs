// Stands in for Akavache (not served here): the in-memory cache, which also backs the file caches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Keeps entries in a dictionary guarded by a lock. Given a file path, it loads the file on
    /// first use and rewrites it after every change.
    /// </summary>
    public class InMemoryBlobCache : IBlobCache
    {
        private class Entry
        {
            public string TypeName { get; set; }
            public string Json { get; set; }
            public DateTimeOffset CreatedAt { get; set; }
            public DateTimeOffset? ExpiresAt { get; set; }
        }

        private readonly object _Gate = new object();
        private readonly string _FilePath;
        private Dictionary<string, Entry> _Entries;

        public InMemoryBlobCache() : this(null)
        {
        }

        protected InMemoryBlobCache(string filePath)
        {
            // A non-null path makes this cache load from and save to a JSON file, which Akavache's
            // InMemoryBlobCache never does; its constructors take a scheduler instead.
            _FilePath = filePath;
        }

        public IObservable<Unit> Insert(string key, string json, string typeName, DateTimeOffset? absoluteExpiration = null)
        {
            // Entries hold JSON text plus the type name that GetAll filters on, where Akavache's
            // Insert takes raw bytes.
            Change(entries => entries[key] = new Entry
            {
                TypeName = typeName,
                Json = json,
                CreatedAt = DateTimeOffset.Now,
                ExpiresAt = absoluteExpiration
            });
            return Observable.Return(Unit.Default);
        }

        public IObservable<string> Get(string key)
        {
            return Observable.Defer(() =>
            {
                var entry = Find(key);
                return entry == null
                    ? Observable.Throw<string>(new KeyNotFoundException($"The given key '{key}' was not present in the cache."))
                    : Observable.Return(entry.Json);
            });
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return Observable.Defer(() => Observable.Return(Find(key)?.CreatedAt));
        }

        public IObservable<IEnumerable<string>> GetAllKeys()
        {
            return Observable.Defer(() => Observable.Return(Live().Select(pair => pair.Key)));
        }

        public IObservable<IEnumerable<string>> GetAll(string typeName)
        {
            return Observable.Defer(() => Observable.Return(
                Live().Where(pair => pair.Value.TypeName == typeName).Select(pair => pair.Value.Json)));
        }

        public IObservable<Unit> Invalidate(string key)
        {
            Change(entries => entries.Remove(key));
            return Observable.Return(Unit.Default);
        }

        public IObservable<Unit> InvalidateAll()
        {
            Change(entries => entries.Clear());
            return Observable.Return(Unit.Default);
        }

        private Entry Find(string key)
        {
            lock (_Gate)
            {
                return Entries.TryGetValue(key, out var entry) && !IsExpired(entry) ? entry : null;
            }
        }

        /// <summary>
        /// A snapshot, so callers enumerate it outside the lock.
        /// </summary>
        private List<KeyValuePair<string, Entry>> Live()
        {
            lock (_Gate)
            {
                return Entries.Where(pair => !IsExpired(pair.Value)).ToList();
            }
        }

        private void Change(Action<Dictionary<string, Entry>> change)
        {
            lock (_Gate)
            {
                change(Entries);
                if (_FilePath != null)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_FilePath));
                    // Each change rewrites the whole file from the dictionary while still holding
                    // the lock.
                    File.WriteAllText(_FilePath, JsonConvert.SerializeObject(_Entries, Formatting.Indented));
                }
            }
        }

        private static bool IsExpired(Entry entry)
        {
            return entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTimeOffset.Now;
        }

        /// <summary>
        /// Loaded lazily; callers hold _Gate.
        /// </summary>
        private Dictionary<string, Entry> Entries
        {
            get
            {
                if (_Entries == null)
                {
                    _Entries = _FilePath != null && File.Exists(_FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(_FilePath))
                        : null;
                    _Entries = _Entries ?? new Dictionary<string, Entry>();
                }
                return _Entries;
            }
        }
    }
}
