/*
 * Immutable holder for an NVR's IPv4 address and whether DHCP is enabled.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    public class NvrIpv4Configuration
    {
        public string Address { get; }

        public bool DhcpEnabled { get; }

        public NvrIpv4Configuration(string address, bool dhcpEnabled)
        {
            Address = address;
            DhcpEnabled = dhcpEnabled;
        }
    }
}
