/*
 * Immutable pair of an IPv6 status and address, where the address must not be null.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress
{
   public class Ipv6Info
   {
      public Ipv6Info(Ipv6Status ipv6Status, string ipv6Address)
      {
         Parameter.RequiresNotNull(ipv6Address);

         Ipv6Status = ipv6Status;
         Ipv6Address = ipv6Address;
      }

      public Ipv6Status Ipv6Status { get; }
      public string Ipv6Address { get; }

      /// <summary>
      /// Builds a new instance on each access, using an empty address so the null check passes.
      /// </summary>
      public static Ipv6Info Unknown => new Ipv6Info(Ipv6Status.Unknown, string.Empty);
   }
}
