/*
 * Names the SSDP header fields as uppercase strings, which match the uppercase keys SsdpPacket
 * stores, plus the value sent in MAN.
 */
using System.Collections.Generic;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal static class SsdpHeaders
    {
        internal const string Location = "LOCATION";
        internal const string CacheControl = "CACHE-CONTROL";
        internal const string Date = "DATE";
        internal const string Extension = "EXT";
        internal const string ServerNameAndVersion = "SERVER";
        internal const string UniqueServiceName = "USN";
        internal const string Host = "HOST";
        internal const string MandatoryExtension = "MAN";
        internal const string MaxResponseTime = "MX";
        internal const string SearchTarget = "ST";
        internal const string NotificationTarget = "NT";
        /// <summary>
        /// The quotes are part of the value sent on the wire.
        /// </summary>
        internal const string SsdpDiscoverExtension = "\"ssdp:discover\"";
        /// <summary>
        /// LOCATION is the only header a search response must carry.
        /// </summary>
        private static readonly IEnumerable<string> RequiredResponsePacketHeaders = new[] { Location };

        internal static IEnumerable<string> RequiredResponsePacketHeader => RequiredResponsePacketHeaders;
    }
}
