// Stands in for Plugin.Connectivity (not served here): the shared instance the Android Setup registers.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> _Current = new Lazy<IConnectivity>(() => new ConnectivityStandIn());

        public static IConnectivity Current => _Current.Value;
    }

    /// <summary>
    /// Connected while any network interface is up; loopback counts, so a machine with only
    /// 127.0.0.1 is connected (the backend stand-in runs there).
    /// </summary>
    public class ConnectivityStandIn : IConnectivity
    {
        public ConnectivityStandIn()
        {
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces().Any(n =>
            n.OperationalStatus == OperationalStatus.Up || n.NetworkInterfaceType == NetworkInterfaceType.Loopback);

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(host, port);
                    if (await Task.WhenAny(connect, Task.Delay(msTimeout)) != connect)
                    {
                        return false;
                    }
                    await connect;
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            }
        }
    }
}
