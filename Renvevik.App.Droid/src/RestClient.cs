using System.Net.Http; using Android.OS; using Xamarin.Android.Net; using System.Threading.Tasks; using Javax.Net.Ssl; using Java.Net; using Android.Speech; using Android.Content; using Xamarin.Essentials;

namespace Renvevik.App.Droid
{
    /// <summary>
    /// Helper class to add custom Tls/ssl versions to just android devices below Lollipop
    /// </summary>
    public class RestClient : Core.Common.RestClient
    {
        /// <summary>
        /// Chooses the handler once per client: below API 21 every request goes through
        /// AndroidCustomClientHandler so HTTPS sockets get all protocols the device supports
        /// enabled, while API 21 and later keep the platform default handler.
        /// </summary>
        protected override HttpClient GetHttpClient()
        {
            // older versions only support Tls v1.0 by default. This is because SecureProtocol is only set to TLS 1.0
            // https://docs.microsoft.com/en-us/xamarin/android/app-fundamentals/transport-layer-security?tabs=windows#SecureProtocol
            // Since Lollipop already supports later tls versions, lets just ignore it otherwise replace standard HttpClient with custom implementation.
            if ((int)Build.VERSION.SdkInt < 21)
            {
                // android cannot use TLS 1.3 :(
                // https://github.com/xamarin/Xamarin.Android/issues/5282#issuecomment-528050151
                return new HttpClient(new AndroidCustomClientHandler());
            }
            
            return new HttpClient();
        } 
    }

    // https://docs.microsoft.com/en-us/xamarin/cross-platform/macios/transport-security?context=xamarin%2Fandroid&tabs=windows#tls-protocol-version-support
    public class AndroidCustomClientHandler : AndroidClientHandler
    {
        // force all open connections to use our custom tls version
        protected override Task SetupRequest(HttpRequestMessage request, HttpURLConnection conn)
        {
            // The API level is checked again here so the handler only swaps the socket factory on
            // pre-Lollipop HTTPS connections; plain HTTP connections and newer devices are passed
            // through untouched.
            if (conn is HttpsURLConnection && (int)Build.VERSION.SdkInt < 21)
                ((HttpsURLConnection)conn).SSLSocketFactory = _customTlsSSLSocketFactory;

            // The base setup must still run after the factory is set, since it applies the
            // request's headers and method to the connection.
            return base.SetupRequest(request, conn);
        }

        /// <summary>
        /// One factory instance is shared by every connection this handler opens.
        /// </summary>
        private CustomTlsSSLSocketFactory _customTlsSSLSocketFactory = new CustomTlsSSLSocketFactory();
    }

    // https://developer.android.com/reference/javax/net/ssl/HttpsURLConnection#SSLSocketFactory
    // https://stackoverflow.com/questions/29916962/javax-net-ssl-sslhandshakeexception-javax-net-ssl-sslprotocolexception-ssl-han/48488521#48488521
    // https://stackoverflow.com/questions/47613158/android-xamarin-httpclient-requests-failing-client-cant-speak-tls12/48487674#48487674
    public class CustomTlsSSLSocketFactory : SSLSocketFactory
    {
        // the default ssl factory that we wrap our custom sockets around
        private readonly SSLSocketFactory factory = (SSLSocketFactory)SSLSocketFactory.Default;

        // overrides that call the default ssl factory then invoke custom methods on them

        // you cant just change the protocol on a socket. you have to configure it after its created
        public override string[] GetDefaultCipherSuites()
        {
            // Cipher suites are left exactly as the wrapped default factory reports them; only the
            // enabled protocols are changed.
            return factory.GetDefaultCipherSuites();
        }
        public override string[] GetSupportedCipherSuites()
        {
            return factory.GetSupportedCipherSuites();
        }

        /// <summary>
        /// Each CreateSocket overload follows the same rule: let the default factory build the
        /// socket, then enable every protocol the socket supports, because a socket's protocols can
        /// only be changed after it exists.
        /// </summary>
        public override Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort)
        {
            SSLSocket socket = (SSLSocket)factory.CreateSocket(address, port, localAddress, localPort);
            // Enabling the supported list rather than a fixed list means the socket offers
            // whatever the device's SSL stack can do, for example TLS 1.1 and 1.2 on devices that
            // support them but leave them off.
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }
        public override Socket CreateSocket(InetAddress host, int port)
        {
            SSLSocket socket = (SSLSocket)factory.CreateSocket(host, port);
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }
        public override Socket CreateSocket(string host, int port, InetAddress localHost, int localPort)
        {
            SSLSocket socket = (SSLSocket)factory.CreateSocket(host, port, localHost, localPort);
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }
        public override Socket CreateSocket(string host, int port)
        {
            SSLSocket socket = (SSLSocket)factory.CreateSocket(host, port);
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }
        // Called from HttpsUrlConnection delegate
        public override Socket CreateSocket(Socket s, string host, int port, bool autoClose)
        {
            // Layered variant that wraps an already connected socket; autoClose decides whether
            // closing the SSL socket also closes s.
            SSLSocket socket = (SSLSocket)factory.CreateSocket(s, host, port, autoClose);
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }

        // delegate dispose call
        protected override void Dispose(bool disposing)
        {
            // The wrapped factory is disposed before the base so the Java-side default factory
            // reference is released along with this wrapper.
            factory.Dispose();
            base.Dispose(disposing);
        }
        public override Socket CreateSocket()
        {
            // Unconnected socket; protocols are set now so a later Connect already uses them.
            SSLSocket socket = (SSLSocket)factory.CreateSocket();
            socket.SetEnabledProtocols(socket.GetSupportedProtocols());
            return socket;
        }
    }
}
