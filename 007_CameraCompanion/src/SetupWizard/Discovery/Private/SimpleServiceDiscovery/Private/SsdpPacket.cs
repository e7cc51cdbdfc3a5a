/*
 * Models an HTTP-style SSDP message as a start line plus headers and serializes it to UTF-8 bytes.
 * Header names are uppercased on every read and write, so lookups ignore the caller's casing.
 * CreateSearchPacket builds the M-SEARCH request that Sender multicasts, with its destination set
 * to the SSDP multicast endpoint.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal class SsdpPacket
    {
        private const string HttpEndOfLine = "\r\n";
        private const string HeaderNameAndValueSeparator = ": ";
        private const string RequestMethodMSearch = "M-SEARCH * HTTP/1.1";
        
        private readonly Dictionary<string, string> ssdpHeaders = new Dictionary<string, string>();

        internal SsdpPacket(string packetStartLine)
        {
            Parameter.RequiresNotNull(packetStartLine, nameof(packetStartLine));
            PacketStartLine = packetStartLine;
        }

        internal IPEndPoint DestinationIPEndPoint { get; private set; }

        private string PacketStartLine { get; }

        /// <summary>
        /// Reading a header that was never set throws KeyNotFoundException; use TryGetValue when
        /// the header is optional.
        /// </summary>
        internal string this[string headerName]
        {
            get => ssdpHeaders[headerName.ToUpperInvariant()];
            set => ssdpHeaders[headerName.ToUpperInvariant()] = value;
        }

        internal bool TryGetValue(string headerName, out string value)
        {
            return ssdpHeaders.TryGetValue(headerName.ToUpperInvariant(), out value);
        }

        /// <summary>
        /// Names are checked as given, without uppercasing, so pass the uppercase SsdpHeaders
        /// constants.
        /// </summary>
        internal bool HasAllHeaders(IEnumerable<string> headers)
        {
            return headers.All(header => ssdpHeaders.ContainsKey(header));
        }

        /// <summary>
        /// Produces the start line, then one "NAME: value" line per header, each ended by CRLF,
        /// then an empty CRLF line that ends the message. With no headers the result is the start
        /// line followed by two CRLFs.
        /// </summary>
        internal byte[] ConvertToBytePacket()
        {
            var message = new StringBuilder(PacketStartLine + HttpEndOfLine);

            foreach (string headerName in ssdpHeaders.Keys)
            {
                string headerValue = ssdpHeaders[headerName];
                message.Append(headerName + HeaderNameAndValueSeparator + headerValue + HttpEndOfLine);
            }

            message.Append(HttpEndOfLine);
            return SsdpConstants.SsdpEncoding.GetBytes(message.ToString());
        }

        internal static SsdpPacket CreateSearchPacket(TimeSpan maxTime, string searchTarget)
        {
            Parameter.Requires(maxTime >= TimeSpan.Zero, "maxTime cannot be less than zero.");

            var packet = new SsdpPacket(RequestMethodMSearch)
            {
                DestinationIPEndPoint = SsdpConstants.SsdpMulticastEndpoint()
            };

            packet[SsdpHeaders.Host] = packet.DestinationIPEndPoint.ToString();
            packet[SsdpHeaders.SearchTarget] = searchTarget;
            packet[SsdpHeaders.MandatoryExtension] = SsdpHeaders.SsdpDiscoverExtension;
            // Invariant culture keeps a dot as the decimal separator: 6 seconds gives "6" and 1.5
            // seconds gives "1.5".
            packet[SsdpHeaders.MaxResponseTime] = maxTime.TotalSeconds.ToString(CultureInfo.InvariantCulture);

            return packet;
        }
    }
}
