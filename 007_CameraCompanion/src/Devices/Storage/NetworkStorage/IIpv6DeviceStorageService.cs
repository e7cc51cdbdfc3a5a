/*
 * IPv6 storage helpers: turn a network share info into one for IPv6 after preparing the device,
 * enable IPv6 and wait with a string result, or enable it with a boolean result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.Storage.NetworkStorage
{
    public interface IIpv6DeviceStorageService
    {
        Task<NetworkShareInfo> PrepareDeviceAndCreateIpv6NetworkShareInfoAsync(Device device, NetworkShareInfo networkShareInfo, CancellationToken ct);

        Task<string> TryEnableIpv6AndWaitForDeviceAsync(Device device, CancellationToken ct);

        Task<bool> TryEnableIpV6Async(Device device, CancellationToken ct);
    }
}
