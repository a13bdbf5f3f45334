/*
 * Refers to the two Akavache SQLite cache types so that a linker keeps them in the build.
 */
using System;
using Akavache.Sqlite3;

namespace Renvevik.App.Core
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            var dummy = typeof(SQLitePersistentBlobCache).FullName;
            dummy = typeof(SQLiteEncryptedBlobCache).FullName;
        }
    }

    public class PreserveAttribute : Attribute
    {
    }
}
