/*
 * Records one device found by a Bonjour search, identified by its IPv4 endpoint, serial number,
 * link-local endpoints and the local interface it answered on. Equality and the hash code use
 * those five values only, so two records that differ just in Name or ServiceType count as the same
 * device and a set or dictionary keeps only one of them.
 */
using Telvonex.Core.Contracts;
using Common;
using System.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour
{
  internal class DiscoveredBonjourDevice
  {
    public DiscoveredBonjourDevice(IPEndPoint ipv4Address, SerialNumber serialNumber, string name, IPAddress interfaceAddress, DeviceType serviceType, IPEndPoint linkLocal = null, IPEndPoint ipv6LinkLocal = null)
    {
      // At least one reachable address must be given; an IPv6 link-local endpoint on its own does
      // not satisfy this check.
      Parameter.Requires(ipv4Address != null || linkLocal != null, "Address and LinkLocal can not both be null!");
      Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);

      Ipv4Address = ipv4Address;
      SerialNumber = serialNumber;
      Name = name;
      LinkLocal = linkLocal;
      Ipv6LinkLocal = ipv6LinkLocal;
      InterfaceAddress = interfaceAddress;
      ServiceType = serviceType;
    }

    public IPEndPoint Ipv4Address { get; }

    public SerialNumber SerialNumber { get; }

    public string Name { get; private set; }

    public IPEndPoint LinkLocal { get; }

    public IPEndPoint Ipv6LinkLocal { get; }

    public IPAddress InterfaceAddress { get; }

    public DeviceType ServiceType { get; }

    public static bool operator ==(DiscoveredBonjourDevice first, DiscoveredBonjourDevice second)
    {
      // The static object.Equals returns true for two nulls and false when only one side is null,
      // and only then calls the override, so these operators do not throw on null operands.
      return Equals(first, second);
    }

    public static bool operator !=(DiscoveredBonjourDevice first, DiscoveredBonjourDevice second)
    {
      return !Equals(first, second);
    }

    public override bool Equals(object obj)
    {
      if (!(obj is DiscoveredBonjourDevice other))
      {
        return false;
      }

      return Equals(Ipv4Address, other.Ipv4Address) && Equals(InterfaceAddress, other.InterfaceAddress) && Equals(LinkLocal, other.LinkLocal) && SerialNumber == other.SerialNumber && Equals(Ipv6LinkLocal, other.Ipv6LinkLocal);
    }

    public override int GetHashCode()
    {
      return (Ipv4Address != null ? Ipv4Address.GetHashCode() : 0)
        ^ InterfaceAddress.GetHashCode()
        ^ (LinkLocal != null ? LinkLocal.GetHashCode() : 0)
        ^ SerialNumber.GetHashCode()
        ^ (Ipv6LinkLocal != null ? Ipv6LinkLocal.GetHashCode() : 0);
    }
  }
}
