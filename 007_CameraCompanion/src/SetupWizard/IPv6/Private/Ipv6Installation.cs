/*
 * Turns on IPv6 for a device according to its product type. PritaRo products go through the NVR
 * network settings service, where device API errors are logged and reported as false; every other
 * type is handed to the device storage service's TryEnableIpV6Async.
 */
namespace CameraCompanion.SetupWizard.IPv6.Private;

using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage;


internal class Ipv6Installation : IIpv6Installation
{
    private readonly INvrNetworkSettingsService nvrNetworkSettingsService;
    private readonly IIpv6DeviceStorageService ipv6DeviceStorageService;

    public Ipv6Installation(
        INvrNetworkSettingsService nvrNetworkSettingsService,
        IIpv6DeviceStorageService ipv6DeviceStorageService)
    {
        this.nvrNetworkSettingsService = nvrNetworkSettingsService;
        this.ipv6DeviceStorageService = ipv6DeviceStorageService;
    }

    public async Task<bool> EnableIpV6Async(Device device, ProductType productType, CancellationToken ct)
    {
        if (productType == ProductType.PritaRo)
        {
            try
            {
                return await this.nvrNetworkSettingsService.EnableIpv6Async(device, ct);
            }
            catch (VapixException ex)
            {
                Log.Warn($"Error when enabling ip v6 on {device}. {ex}");
                return false;
            }
        }

        // Nothing is caught on this path; the storage service's true or false result is returned
        // unchanged.
        return await this.ipv6DeviceStorageService.TryEnableIpV6Async(device, ct);
    }
}
