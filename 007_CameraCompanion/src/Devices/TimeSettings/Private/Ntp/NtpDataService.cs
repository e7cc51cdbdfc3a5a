using System;
using System.Buffers.Binary;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp
{
    /// <summary>
    /// An NTP (RFC 5905) client request of 48 bytes, and the server's transmit timestamp of its reply.
    /// </summary>
    internal class NtpDataService : INtpDataService
    {
        private const int PacketLength = 48;
        private const int TransmitTimestampOffset = 40;

        /// <summary>
        /// Leap indicator 0, version 3, mode 3 (client); the rest is zero.
        /// </summary>
        public byte[] CreateNtpData()
        {
            var ntpData = new byte[PacketLength];
            ntpData[0] = 0x1B;
            return ntpData;
        }

        /// <summary>
        /// The transmit timestamp: whole seconds since 1900, then the fraction of a second in 1/2^32.
        /// </summary>
        public ulong ExtractMilliseconds(byte[] ntpData)
        {
            ulong seconds = BinaryPrimitives.ReadUInt32BigEndian(ntpData.AsSpan(TransmitTimestampOffset));
            ulong fraction = BinaryPrimitives.ReadUInt32BigEndian(ntpData.AsSpan(TransmitTimestampOffset + 4));
            return seconds * 1000 + fraction * 1000 / 0x100000000UL;
        }
    }
}
