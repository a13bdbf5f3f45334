// Stands in for Akavache (not served here): the static entry point holding the app's caches.
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Akavache.Sqlite3;

namespace Akavache
{
    /// <summary>
    /// UserAccount, LocalMachine and Secure keep their entries in
    /// &lt;APP_DATA_DIR&gt;/&lt;ApplicationName&gt;/&lt;name&gt;.json; InMemory lives only in memory.
    /// Each cache is created on first use, after ApplicationName has been set.
    /// </summary>
    public static class BlobCache
    {
        private static readonly object _Gate = new object();
        private static IBlobCache _UserAccount;
        private static IBlobCache _LocalMachine;
        private static IBlobCache _Secure;
        private static IBlobCache _InMemory;

        public static string ApplicationName { get; set; } = Assembly.GetEntryAssembly()?.GetName().Name ?? "Akavache";

        public static IBlobCache UserAccount => Get(ref _UserAccount, () => new SQLitePersistentBlobCache(FilePath("UserAccount")));

        public static IBlobCache LocalMachine => Get(ref _LocalMachine, () => new SQLitePersistentBlobCache(FilePath("LocalMachine")));

        public static IBlobCache Secure => Get(ref _Secure, () => new SQLiteEncryptedBlobCache(FilePath("Secure")));

        public static IBlobCache InMemory => Get(ref _InMemory, () => new InMemoryBlobCache());

        /// <summary>
        /// Creates the application's cache folder.
        /// </summary>
        public static void EnsureInitialized()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath("UserAccount")));
        }

        /// <summary>
        /// Every change is already on disk, so this only drops the caches: the next use reloads
        /// them from their files (and starts a new InMemory).
        /// </summary>
        public static Task Shutdown()
        {
            lock (_Gate)
            {
                _UserAccount = _LocalMachine = _Secure = _InMemory = null;
            }
            return Task.CompletedTask;
        }

        private static IBlobCache Get(ref IBlobCache cache, Func<IBlobCache> create)
        {
            lock (_Gate)
            {
                return cache ?? (cache = create());
            }
        }

        private static string FilePath(string cacheName)
        {
            var dataDir = Environment.GetEnvironmentVariable("APP_DATA_DIR");
            if (string.IsNullOrEmpty(dataDir))
            {
                dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenvevikApp");
            }
            return Path.Combine(dataDir, ApplicationName, cacheName + ".json");
        }
    }
}
