using System.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private
{
  internal class BonjourDevice : DiscoveredDevice
  {
    public BonjourDevice(IPEndPoint hostAddress, string name, string identifier, DeviceType deviceType,
                         IPEndPoint ipv4LinkLocalAddress, IPEndPoint ipv6LinkLocalAddress)
      : base(identifier, hostAddress.Address.ToString(), (uint)hostAddress.Port, name, deviceType, null)
    {
      HostAddress           = hostAddress;
      Ipv4LinkLocalAddress  = ipv4LinkLocalAddress;
      Ipv6LinkLocalAddress  = ipv6LinkLocalAddress;
    }

    public IPEndPoint HostAddress { get; }
    public IPEndPoint Ipv4LinkLocalAddress { get; }
    public IPEndPoint Ipv6LinkLocalAddress { get; }
  }
}
