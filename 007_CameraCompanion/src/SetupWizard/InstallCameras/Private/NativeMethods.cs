/*
 * Windows interop binding that reads the current user's geo id from kernel32 for a chosen geo
 * class.
 */
using System.Runtime.InteropServices;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    static class NativeMethods
    {
        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern int GetUserGeoID(GeoIdType geoIdType);

        internal enum GeoIdType
        {
            Region = 14,
            Nation = 16
        }
    }
}
