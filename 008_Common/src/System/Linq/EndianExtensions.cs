/*
 * Converts an int to and from big-endian (network-order) bytes by reversing BitConverter's bytes
 * on little-endian machines.
 */
using System.Linq;

namespace System.Linq
{
    public static class EndianExtensions
    {
        public static byte[] ToNetworkBytes(this int value)
        {
            if (BitConverter.IsLittleEndian)
            {
                var bytes = BitConverter.GetBytes(value);
                // For example, 1 becomes {0, 0, 0, 1}.
                Array.Reverse(bytes);
                return bytes;
            }

            return BitConverter.GetBytes(value);
        }

        public static int ToInt32FromNetworkBytes(this byte[] value)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Only a four-byte input maps back correctly, and fewer than four bytes throws.
                return BitConverter.ToInt32(value.Reverse().ToArray(), 0);
            }
            return BitConverter.ToInt32(value, 0);
        }
    }
}
