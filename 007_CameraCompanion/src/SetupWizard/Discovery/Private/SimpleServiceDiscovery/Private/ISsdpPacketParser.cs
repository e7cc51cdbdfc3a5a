using System;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// A parser for parsing uPnP packet bytes into a <see cref="SsdpPacket"/>.
    /// </summary>
    internal interface ISsdpPacketParser
    {
        /// <summary>
        /// Parse the packet and update this instance with the data within if sucessful, otherwise nothing.
        /// </summary>
        /// <param name="udpPacket">UDP packet to parse from network.</param>
        /// <exception cref="FormatException">If <paramref name="udpPacket"/> is in invalid format.</exception>
        SsdpPacket ParseSearchResponsePacket(byte[] udpPacket);
    }
}
