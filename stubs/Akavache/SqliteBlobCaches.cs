// Stands in for Akavache.Sqlite3 (not served here): the persistent caches, kept as one JSON file each instead of SQLite.
namespace Akavache.Sqlite3
{
    /// <summary>
    /// The cache behind BlobCache.UserAccount and LocalMachine: a JSON file rewritten on every change.
    /// </summary>
    public class SQLitePersistentBlobCache : InMemoryBlobCache
    {
        public SQLitePersistentBlobCache(string databaseFile) : base(databaseFile)
        {
        }
    }

    /// <summary>
    /// The cache behind BlobCache.Secure. Not encrypted: the file is plain JSON like the others.
    /// </summary>
    public class SQLiteEncryptedBlobCache : SQLitePersistentBlobCache
    {
        public SQLiteEncryptedBlobCache(string databaseFile) : base(databaseFile)
        {
        }
    }
}
