using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private
{
    /// <summary>
    /// The multicast DNS queries a Bonjour search sends: one PTR question for the DNS-SD service of
    /// each kind of device.
    /// </summary>
    internal static class PacketData
    {
        public static readonly IReadOnlyList<byte> DeviceAnnounceRequestPacket = CreatePtrQuery("_telvonex-video._tcp.local");

        public static readonly IReadOnlyList<byte> PritaRoAnnounceRequestPacket = CreatePtrQuery("_pritaro._tcp.local");

        private const ushort PtrType = 12;
        private const ushort InternetClass = 1;

        private static byte[] CreatePtrQuery(string serviceName)
        {
            // Header: id 0, standard query, one question, no records.
            var packet = new List<byte> { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
            foreach (string label in serviceName.Split('.'))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(label);
                packet.Add((byte)bytes.Length);
                packet.AddRange(bytes);
            }

            packet.Add(0);
            packet.AddRange(new[] { (byte)(PtrType >> 8), (byte)PtrType, (byte)(InternetClass >> 8), (byte)InternetClass });
            return packet.ToArray();
        }
    }
}
