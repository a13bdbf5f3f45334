// Stands in for Mono.Android (Android is not on this machine): javax.net.ssl's socket factory, socket and HTTPS connection; there are no sockets here, so each call returns a default.
using System;
using Android.Runtime;
using Java.Net;

namespace Javax.Net.Ssl
{
    public abstract class SSLSocketFactory : Java.Lang.Object
    {
        protected SSLSocketFactory()
        {
        }

        protected SSLSocketFactory(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Null here, where Android gives the platform's default SSL socket factory.
        /// </summary>
        public static Java.Lang.Object Default => null;

        public virtual string[] GetDefaultCipherSuites() => null;

        public virtual string[] GetSupportedCipherSuites() => null;

        /// <summary>
        /// Every CreateSocket overload returns null here, whereas Android returns a socket.
        /// </summary>
        public virtual Socket CreateSocket() => null;

        public virtual Socket CreateSocket(InetAddress address, int port, InetAddress localAddress, int localPort) => null;

        public virtual Socket CreateSocket(InetAddress host, int port) => null;

        public virtual Socket CreateSocket(string host, int port, InetAddress localHost, int localPort) => null;

        public virtual Socket CreateSocket(string host, int port) => null;

        public virtual Socket CreateSocket(Socket s, string host, int port, bool autoClose) => null;
    }

    public class SSLSocket : Socket
    {
        public virtual string[] GetSupportedProtocols() => null;

        public virtual void SetEnabledProtocols(string[] protocols)
        {
        }
    }

    public class HttpsURLConnection : HttpURLConnection
    {
        public SSLSocketFactory SSLSocketFactory { get; set; }
    }
}
