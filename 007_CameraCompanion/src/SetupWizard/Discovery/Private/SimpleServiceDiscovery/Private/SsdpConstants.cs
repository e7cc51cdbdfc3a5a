using System.Net;
using System.Text;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// The standard SSDP multicast group and port that every search is sent to.
    /// </summary>
    internal static class SsdpConstants
    {
        /// <summary>
        /// Used to encode outgoing packets.
        /// </summary>
        internal static readonly Encoding SsdpEncoding = Encoding.UTF8;

        private const int DefaultPort = 1900;
        private static readonly IPAddress SsdpMulticastAddress = IPAddress.Parse("239.255.255.250");

        internal static IPEndPoint SsdpMulticastEndpoint()
        {
            return new IPEndPoint(SsdpMulticastAddress, DefaultPort);
        }
    }
}
