// Stands in for Mono.Android (Android is not on this machine): Android.OS's build version (a current Android), Bundle and the types the head only names.
using System.Collections.Generic;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public object Get(string key) => _Values.TryGetValue(key, out var value) ? value : null;

        public string GetString(string key) => Get(key) as string;

        public void PutString(string key, string value) => Put(key, value);

        internal void Put(string key, object value) => _Values[key] = value;
    }

    public class PersistableBundle : Java.Lang.Object
    {
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
    }

    public interface IBinder
    {
    }

    public class PowerManager : Java.Lang.Object
    {
    }
}
