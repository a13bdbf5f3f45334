// Stands in for Plugin.Connectivity (not served here): the connectivity interface the app's RestClient resolves.
using System;
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }

        /// <summary>
        /// True if a TCP connection to host:port opens within msTimeout milliseconds.
        /// </summary>
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }
}
