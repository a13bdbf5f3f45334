// Stands in for Mono.Android (Android is not on this machine): java.io's File, java.net's connection and socket types and java.util's Locale and LinkedHashMap, as bare peer types.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname;
        }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
    }
}

namespace Java.Net
{
    public class HttpURLConnection : Java.Lang.Object
    {
    }

    public class InetAddress : Java.Lang.Object
    {
    }

    public class Socket : Java.Lang.Object
    {
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static Locale Default { get; } = new Locale();
    }

    public class LinkedHashMap : Java.Lang.Object
    {
    }
}

namespace Xamarin.Android.Net
{
    using System.Net.Http;
    using System.Threading.Tasks;

    /// <summary>Stands in for Mono.Android's AndroidClientHandler: here a plain HttpClientHandler; SetupRequest is not called.</summary>
    public class AndroidClientHandler : HttpClientHandler
    {
        protected virtual Task SetupRequest(HttpRequestMessage request, Java.Net.HttpURLConnection conn)
        {
            return Task.CompletedTask;
        }
    }
}
