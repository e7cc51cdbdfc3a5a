/*
 * Converts a CIDR prefix length into dotted-decimal subnet mask text.
 */
using System;
using System.Linq;

namespace CameraCompanion.Devices.NetworkSettings.NetworkAddress.Private
{
   internal static class NetworkAddressHelper
   {
      public static string ToSubnetMask(int prefixLength)
      {
         var subnetMask = 0;

         for (int bitIndex = 31; bitIndex >= 32 - prefixLength; bitIndex--)
         {
            subnetMask |= 1 << bitIndex;
         }

         // For a prefix of 24, bits 31 to 8 give 0xFFFFFF00. BitConverter emits bytes in host
         // order, and reversing them on a little-endian host yields 255.255.255.0. A prefix of 0
         // sets no bits and gives 0.0.0.0.
         return new System.Net.IPAddress(BitConverter.GetBytes(subnetMask).Reverse().ToArray()).ToString();
      }
   }
}
