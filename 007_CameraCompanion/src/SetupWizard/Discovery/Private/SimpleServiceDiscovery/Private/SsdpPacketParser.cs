/*
 * Turns a UDP datagram into an SsdpPacket and answers null, not an exception, for anything
 * malformed. The public method decodes the bytes with the SSDP encoding and hands the text to the
 * three-argument ParsePacket. That overload calls the two-argument one, which checks the start
 * line and reads the header lines. It then keeps the packet only if every required response header
 * is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telvonex.Core.Contracts;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    internal class SsdpPacketParser : ISsdpPacketParser
    {
        private static readonly Regex HeaderValueRegex = new Regex(@"(.*?):(.*)", RegexOptions.Compiled);
        private const string OKSearchResponse = "HTTP/1.1 200 OK";
        private const string NotifyMessage = "NOTIFY * HTTP/1.1";
        private static readonly char[] LineEndings = { '\r', '\n' };

        public SsdpPacket ParseSearchResponsePacket(byte[] udpPacket)
        {
            Parameter.RequiresNotNull(udpPacket, nameof(udpPacket));
            // Both search replies and NOTIFY announcements are accepted here, and both are held to
            // the same required headers.
            return ParsePacket(SsdpConstants.SsdpEncoding.GetString(udpPacket), new[] { OKSearchResponse, NotifyMessage }, SsdpHeaders.RequiredResponsePacketHeader);
        }

        private static SsdpPacket ParsePacket(string rawPacket, IEnumerable<string> acceptedPacketStartLines, IEnumerable<string> requiredHeaders)
        {
            var packet = ParsePacket(rawPacket, acceptedPacketStartLines);
            // A null from the inner parse and a packet missing any required header both come out
            // as null.
            return packet?.HasAllHeaders(requiredHeaders) == true ? packet : null;
        }

        private static SsdpPacket ParsePacket(string rawPacket, IEnumerable<string> acceptedStartLines)
        {
            // Dropping empty entries removes the gaps between CR and LF and the blank line that
            // ends the header block. A valid packet therefore needs a start line plus at least one
            // header.
            string[] lines = rawPacket.Split(LineEndings, StringSplitOptions.RemoveEmptyEntries);
            // The whole start line must match one accepted line, ignoring case only.
            if (lines.Length < 2
                || !acceptedStartLines.Any(s => string.Compare(s, lines[0], StringComparison.OrdinalIgnoreCase) == 0))
            {
                return null;
            }

            var packet = new SsdpPacket(lines[0]);

            foreach (var line in lines.Skip(1))
            {
                var header = HeaderValueRegex.Match(line);
                if (!header.Success)
                {
                    // A single line without a colon rejects the whole packet.
                    return null;
                }

                var headerName = header.Groups[1].Value.Trim();
                var headerValue = header.Groups[2].Value.Trim();
                packet[headerName] = headerValue;
            }
            return packet;
        }
    }
}
