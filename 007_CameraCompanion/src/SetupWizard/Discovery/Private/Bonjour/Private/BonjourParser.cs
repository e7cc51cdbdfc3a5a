/*
 * Turns one raw multicast DNS packet into a discovered device. Parse rejects packets too short for
 * a header and ignores queries. ParseResponse skips the questions, then sorts every answer,
 * authority and additional record into PTR, SRV, TXT and address collections keyed by owner name.
 * It then follows each search info's service from PTR to instance to SRV host. CreateDevice picks
 * that host's addresses, the device name and the identifier, and returns null whenever a piece is
 * missing, so a null result means no usable device rather than an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private
{
    /// <summary>
    /// Reads a multicast DNS answer: the PTR record of a searched service names the device
    /// instance, its SRV record the port and host, the host's A and AAAA records the addresses and
    /// the TXT record the device's MAC address, which is its serial number.
    /// </summary>
    internal class BonjourParser : IBonjourParser
    {
        /// <summary>
        /// Fixed DNS header size: the ID, the flags and four 16-bit counts. The questions start
        /// right after it.
        /// </summary>
        private const int HeaderLength = 12;
        /// <summary>
        /// DNS record type codes, compared with the type field of each record.
        /// </summary>
        private const ushort ARecord = 1;
        private const ushort PtrRecord = 12;
        private const ushort TxtRecord = 16;
        private const ushort AaaaRecord = 28;
        private const ushort SrvRecord = 33;
        /// <summary>
        /// Appended to "_" plus a search info's service, e.g. service "http" gives
        /// "_http._tcp.local". ReadName joins labels without a trailing dot, so this form matches
        /// its output.
        /// </summary>
        private const string ServiceSuffix = "._tcp.local";

        public BonjourDevice Parse(byte[] data, IEnumerable<IBonjourSearchInfo> infos)
        {
            // A null or sub-header packet is an error, unlike a query, which only yields null.
            if (data == null || data.Length < HeaderLength)
            {
                throw new FormatException("Bonjour packet shorter than a DNS header.");
            }

            // Only responses carry records.
            if ((data[2] & 0x80) == 0)
            {
                return null;
            }

            try
            {
                // Reading past the end of data shows up as IndexOutOfRangeException from indexing
                // or as ArgumentOutOfRangeException from UTF8 decoding. Both are rewrapped below,
                // while FormatExceptions thrown inside pass through unchanged.
                return ParseResponse(data, infos);
            }
            catch (IndexOutOfRangeException e)
            {
                throw new FormatException("Truncated Bonjour packet.", e);
            }
            catch (ArgumentException e)
            {
                throw new FormatException("Malformed Bonjour packet.", e);
            }
        }

        private static BonjourDevice ParseResponse(byte[] data, IEnumerable<IBonjourSearchInfo> infos)
        {
            int questions = ReadUInt16(data, 4);
            // Answer, authority and additional records are parsed alike, so their big-endian
            // counts at offsets 6, 8 and 10 are summed.
            int records = ReadUInt16(data, 6) + ReadUInt16(data, 8) + ReadUInt16(data, 10);
            int offset = HeaderLength;
            for (int i = 0; i < questions; i++)
            {
                ReadName(data, ref offset);
                // Skips the question's 2-byte type and 2-byte class.
                offset += 4;
            }

            var pointers = new List<(string Name, string Target)>();
            // A later SRV or TXT record with the same owner name replaces an earlier one, and
            // lookups ignore case.
            var services = new Dictionary<string, (int Port, string Host)>(StringComparer.OrdinalIgnoreCase);
            var texts = new Dictionary<string, IDictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            var addresses = new List<(string Host, IPAddress Address)>();
            for (int i = 0; i < records; i++)
            {
                string name = ReadName(data, ref offset);
                // The owner name is followed by type (2 bytes), class (2), TTL (4) and data length
                // (2), so the data starts 10 bytes after offset.
                ushort type = ReadUInt16(data, offset);
                int length = ReadUInt16(data, offset + 8);
                int start = offset + 10;
                // Rejects a record whose declared data runs past the packet, before any case reads
                // it.
                if (start + length > data.Length)
                {
                    throw new FormatException("Truncated Bonjour record.");
                }

                // Each case reads through the copy position, so a name inside the data never moves
                // offset.
                int position = start;
                switch (type)
                {
                    case PtrRecord:
                        pointers.Add((name, ReadName(data, ref position)));
                        break;
                    case SrvRecord:
                        // SRV data is priority (2), weight (2), port (2), then the target host
                        // name, e.g. port bytes 0x00 0x50 give 80.
                        int port = ReadUInt16(data, start + 4);
                        position = start + 6;
                        services[name] = (port, ReadName(data, ref position));
                        break;
                    case TxtRecord:
                        texts[name] = ReadText(data, start, length);
                        break;
                    // Address records of any other length are skipped rather than handed to
                    // IPAddress.
                    case ARecord when length == 4:
                    case AaaaRecord when length == 16:
                        addresses.Add((name, new IPAddress(data.Skip(start).Take(length).ToArray())));
                        break;
                }

                // Advances by the declared length whatever the case consumed, which also skips
                // unknown record types.
                offset = start + length;
            }

            // Infos are tried in the given order. The first one whose PTR target has an SRV record
            // decides the result, even when CreateDevice then returns null.
            foreach (var info in infos)
            {
                string serviceName = "_" + info.Service + ServiceSuffix;
                // With no matching PTR, FirstOrDefault yields a default tuple whose Target is
                // null. Only the first matching PTR is used.
                var instance = pointers.FirstOrDefault(p => string.Equals(p.Name, serviceName, StringComparison.OrdinalIgnoreCase)).Target;
                if (instance == null || !services.TryGetValue(instance, out var service))
                {
                    continue;
                }

                return CreateDevice(instance, serviceName, service.Port, service.Host, info.ValidDeviceType, texts, addresses);
            }

            return null;
        }

        private static BonjourDevice CreateDevice(
            string instance,
            string serviceName,
            int port,
            string host,
            DeviceType deviceType,
            IDictionary<string, IDictionary<string, string>> texts,
            IList<(string Host, IPAddress Address)> addresses)
        {
            // Only A and AAAA records owned by the SRV target host count.
            var hostAddresses = addresses.Where(a => string.Equals(a.Host, host, StringComparison.OrdinalIgnoreCase)).Select(a => a.Address).ToList();
            IPAddress ipv4 = hostAddresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IsIpv4LinkLocal(a));
            IPAddress ipv4LinkLocal = hostAddresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && IsIpv4LinkLocal(a));
            IPAddress ipv6LinkLocal = hostAddresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetworkV6 && a.IsIPv6LinkLocal);
            // A routable IPv4 address is preferred, and the 169.254 one is used only when there is
            // no other. An IPv6 address alone never yields a device.
            IPAddress hostAddress = ipv4 ?? ipv4LinkLocal;
            if (hostAddress == null)
            {
                return null;
            }

            // Strips the service suffix and its dot, e.g. "Lobby._http._tcp.local" with
            // "_http._tcp.local" (16 chars) drops the last 17 chars, leaving "Lobby".
            string name = instance.EndsWith("." + serviceName, StringComparison.OrdinalIgnoreCase)
                ? instance.Substring(0, instance.Length - serviceName.Length - 1)
                : instance;
            string identifier = null;
            if (texts.TryGetValue(instance, out var text))
            {
                // The TXT dictionary ignores case, so a "MacAddress" key is found too.
                text.TryGetValue("macaddress", out identifier);
            }

            if (string.IsNullOrWhiteSpace(identifier))
            {
                // Without a TXT record the instance name ends with the MAC address, as in
                // "Camera - 00408C123456".
                identifier = name.Split(' ', '-').LastOrDefault(part => part.Length > 0);
            }

            // Neither source gave an identifier, e.g. because the name is empty or holds only
            // spaces and hyphens.
            if (string.IsNullOrWhiteSpace(identifier))
            {
                return null;
            }

            // The identifier is trimmed and upper-cased, e.g. " ab12" becomes "AB12". Every
            // endpoint uses the SRV port, and a link-local endpoint is null when the host has no
            // such address.
            return new BonjourDevice(
                new IPEndPoint(hostAddress, port),
                name,
                identifier.Trim().ToUpperInvariant(),
                deviceType,
                ipv4LinkLocal == null ? null : new IPEndPoint(ipv4LinkLocal, port),
                ipv6LinkLocal == null ? null : new IPEndPoint(ipv6LinkLocal, port));
        }

        private static bool IsIpv4LinkLocal(IPAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            return bytes[0] == 169 && bytes[1] == 254;
        }

        private static IDictionary<string, string> ReadText(byte[] data, int start, int length)
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int position = start;
            // Each entry is a length byte followed by that many bytes, e.g. 5 then "key=v" gives
            // key "key" and value "v". An entry with no "=" or starting with "=" is dropped, and
            // for a repeated key the last value wins.
            while (position < start + length)
            {
                int entryLength = data[position];
                string entry = Encoding.UTF8.GetString(data, position + 1, entryLength);
                int separator = entry.IndexOf('=');
                if (separator > 0)
                {
                    values[entry.Substring(0, separator)] = entry.Substring(separator + 1);
                }

                position += entryLength + 1;
            }

            return values;
        }

        /// <summary>
        /// Reads a domain name at offset, following compression pointers, and moves offset past it.
        /// </summary>
        private static string ReadName(byte[] data, ref int offset)
        {
            var labels = new List<string>();
            // position follows the name, pointers included. offset is set only once: just after
            // the first pointer, or past the terminating zero when there is no pointer.
            int position = offset;
            bool jumped = false;
            int jumps = 0;
            while (true)
            {
                int length = data[position];
                if (length == 0)
                {
                    position++;
                    break;
                }

                // Both top bits set mark a 2-byte compression pointer whose low 14 bits are an
                // absolute packet offset, e.g. 0xC0 0x0C points to offset 12, the first name after
                // the header.
                if ((length & 0xC0) == 0xC0)
                {
                    if (!jumped)
                    {
                        offset = position + 2;
                    }

                    // Caps pointer hops at 64, so a pointer cycle ends in an exception instead of
                    // looping forever.
                    if (++jumps > 64)
                    {
                        throw new FormatException("Looping name compression in Bonjour packet.");
                    }

                    position = ((length & 0x3F) << 8) | data[position + 1];
                    jumped = true;
                    continue;
                }

                labels.Add(Encoding.UTF8.GetString(data, position + 1, length));
                position += length + 1;
            }

            if (!jumped)
            {
                offset = position;
            }

            // Labels are joined with dots and no trailing dot, so the root name gives an empty
            // string.
            return string.Join(".", labels);
        }

        private static ushort ReadUInt16(byte[] data, int offset)
        {
            // Big-endian network byte order, e.g. 0x01 0xBB gives 443.
            return (ushort)((data[offset] << 8) | data[offset + 1]);
        }
    }
}
