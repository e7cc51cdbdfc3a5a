/*
 * Builds DeviceAttributes for an NVR from the APIs it advertises. GetAsync converts the device for
 * API discovery and fetches the API list once. From that list it derives both the disk-management
 * capability and which source the hardware id is read from. The hardware id comes from basic
 * device information when that API is listed, and from the NVR info client otherwise. Architecture
 * is fixed, and local and network storage support are always false.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Chipset;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.Private;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix;
using Telvonex.Vapix.ApiDiscovery;
using Common;
using JetBrains.Annotations;

namespace CameraCompanion.Devices.Attributes.Private
{
   internal class NvrAttributeRetriever : INvrAttributeRetriever
   {
      private readonly IApiDiscoveryClient apiDiscoveryClient;
      private readonly IToVapixDeviceConverter toVapixDeviceConverter;
      private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
      private readonly INvrInfoClientWrapper nvrInfoClientWrapper;

      public NvrAttributeRetriever(IApiDiscoveryClient apiDiscoveryClient,
                                         IToVapixDeviceConverter toVapixDeviceConverter,
                                         IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
                                         INvrInfoClientWrapper nvrInfoClientWrapper)
      {
         this.apiDiscoveryClient = apiDiscoveryClient;
         this.toVapixDeviceConverter = toVapixDeviceConverter;
         this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
         this.nvrInfoClientWrapper = nvrInfoClientWrapper;
      }

      public async Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct)
      {
         Parameter.RequiresNotNull(device);

         VapixDevice vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

         // ConfigureAwait(false) here and below means continuations do not return to a captured
         // synchronization context.
         var apiList = await apiDiscoveryClient.GetApiListAsync(vapixDevice, ct).ConfigureAwait(false);

         // Exact id match. The list is held in a local, so this check and the one below reuse the
         // single discovery result.
         var hasDiskApi = apiList.Any(a => a.Id == "disk-management");

         HardwareId hardwareId = await GetHardwareIdAsync(device, apiList.Any(a => a.Id == "basic-device-info"), ct).ConfigureAwait(false);

         // With disk-management listed, the sixth argument is true and the last is false; without
         // it, the reverse. Exactly one of the two is ever true.
         return new DeviceAttributes(device.SerialNumber, hardwareId, Architecture.ArmV7Hf, hasLocalStorageSupport: false, hasNetworkStorageSupport: false, hasDiskApi, !hasDiskApi);
      }

      private async Task<HardwareId> GetHardwareIdAsync(Device device, bool hasBasicDeviceInfoApi, CancellationToken ct)
      {
         // For example, a list containing basic-device-info uses GetAllPropertiesAsync and its
         // HardwareId, while an empty list falls through to the NVR info client.
         if (hasBasicDeviceInfoApi)
         {
            IBasicDeviceInformation basicDeviceInformation = await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct).ConfigureAwait(false);
            return basicDeviceInformation.HardwareId;
         }
         else
         {
            // The string from the NVR info client is wrapped directly into a HardwareId, with no
            // resolver step as in the camera path.
            string productType = await nvrInfoClientWrapper.GetHardwareIdAsync(device, ct).ConfigureAwait(false);
            return new HardwareId(productType);
         }
      }
   }
}
