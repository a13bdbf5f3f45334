// Stands in for Xamarin.Essentials (served build throws): FileSystem, whose cache folder is the machine's temporary folder.
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string CacheDirectory => Path.GetTempPath();
    }
}
