/*
 * Sets an NTP server from one NtpParameter and returns a bool result asynchronously.
 */
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.ProductInfo;
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings
{
    public interface INtpSettingsService
    {
        Task<bool> SetNtpServerAsync(NtpParameter parameter, CancellationToken ct);
    }
}
