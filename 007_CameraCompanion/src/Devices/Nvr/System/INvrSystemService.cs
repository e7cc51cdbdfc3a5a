/*
 * Recorder system queries for capabilities, hardware id, firmware version and used storage
 * capacity, each cancellable. The hardware id comes back as a typed HardwareId rather than a
 * string, and the used capacity as an unsigned integer.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.Nvr.Status;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;

namespace CameraCompanion.Devices.Nvr.System
{
    public interface INvrSystemService
    {
        Task<NvrCapabilitiesInfo> GetCapabilitiesAsync(Device device, CancellationToken ct);

        Task<HardwareId> GetHardwareIdAsync(Device device, CancellationToken ct);

        Task<string> GetFirmwareVersionAsync(Device device, CancellationToken ct);

        Task<uint> GetUsedStorageCapacityAsync(Device device, CancellationToken ct);
    }
}
