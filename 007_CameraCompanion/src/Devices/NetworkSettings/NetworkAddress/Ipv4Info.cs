/*
 * Immutable holder for a device's IPv4 address, subnet mask and DHCP flag, stored as given without
 * validation.
 */
namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress
{
   public sealed class Ipv4Info
   {
      public Ipv4Info(string address, string subnetMask, bool dhcpEnabled)
      {
         Address = address;
         SubnetMask = subnetMask;
         DhcpEnabled = dhcpEnabled;
      }

      public string Address { get; }
      public string SubnetMask { get; }
      public bool DhcpEnabled { get; }
   }
}
