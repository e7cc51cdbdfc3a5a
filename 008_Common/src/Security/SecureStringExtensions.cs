/*
 * Copies a SecureString's contents into an ordinary string through an unmanaged Unicode buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Common.Security
{
  public static class SecureStringExtensions
  {
    public static string ToUnsecureString(this SecureString secureString)
    {
      var stringPointer = IntPtr.Zero;

      try
      {
        stringPointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
        return Marshal.PtrToStringUni(stringPointer);
      }

      finally
      {
        // Runs even if the conversion throws, zeroing the unmanaged buffer before freeing it.
        Marshal.ZeroFreeGlobalAllocUnicode(stringPointer);
      }
    }
  }
}
