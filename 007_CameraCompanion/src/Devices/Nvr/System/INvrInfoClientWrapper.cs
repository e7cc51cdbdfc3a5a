/*
 * Wraps three cancellable recorder queries: capabilities, hardware id and firmware version. The
 * hardware id comes back as a plain string, unlike the typed HardwareId in INvrSystemService.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Devices.Nvr.System
{
    public interface INvrInfoClientWrapper
    {
        Task<NvrCapabilitiesInfo> GetCapabilitiesAsync(Device device, CancellationToken ct);

        Task<string> GetHardwareIdAsync(Device device, CancellationToken ct);

        Task<string> GetFirmwareVersionAsync(Device device, CancellationToken ct);
    }
}
