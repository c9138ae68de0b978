// Stand-in for the Windows API Code Pack's network list (Microsoft.WindowsAPICodePack.Net),
// which no package registry here serves and which needs Windows' Network List Manager. Each
// network interface that is up, loopback aside, stands for one connected network.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace Microsoft.WindowsAPICodePack.Net
{
    public enum NetworkConnectivityLevels
    {
        Connected = 1
    }

    public static class NetworkListManager
    {
        public static List<Network> GetNetworks(NetworkConnectivityLevels level)
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(nic => new Network(nic.Name))
                .ToList();
        }
    }

    public class Network
    {
        internal Network(string name)
        {
            Name = name;
            Connections = new List<NetworkConnection> { new NetworkConnection(this) };
        }

        public string Name { get; private set; }

        public List<NetworkConnection> Connections { get; private set; }
    }

    public class NetworkConnection
    {
        internal NetworkConnection(Network network)
        {
            Network = network;
        }

        public Network Network { get; private set; }
    }
}
