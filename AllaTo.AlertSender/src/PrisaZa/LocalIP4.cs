using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PrisaZa.Log4NetExtenstions
{
    /// <summary>This machine's own IPv4 address.</summary>
    public static class LocalIP4
    {
        /// <summary>
        /// The first IPv4 address of a network interface that is up, other than loopback, as text;
        /// the loopback address when there is none. Only the local interfaces are read.
        /// </summary>
        public static string Get()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Select(a => a.Address)
                .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            return (address ?? IPAddress.Loopback).ToString();
        }
    }
}
