/*
 * Defines Version 6.1, the Windows 7 version number, for version comparisons.
 */
using System;

namespace CameraCompanion.Common.Constants
{
    public static class WindowsVersionConstants
    {
        public static readonly Version Windows7 = new Version(6, 1);
    }
}
