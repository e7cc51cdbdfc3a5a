/*
 * Queries a time server address; the nullable result lets callers tell when no time was obtained.
 */
using System;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Server
{
    interface INtpServerTimeRetriever
    {
        Task<DateTime?> TryGetNtpTimeAsync(string address);
    }
}
