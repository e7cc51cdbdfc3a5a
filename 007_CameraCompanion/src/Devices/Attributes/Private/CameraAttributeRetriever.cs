/*
 * Reads a camera's capabilities with a single parameter request. GetAsync asks the device, through
 * the parameter client wrapper, for the keys in RequestParameters. CreateDeviceAttributes then
 * turns the returned name/value collection into a DeviceAttributes for the device's serial number.
 * Storage flags come from comparing text values. The hardware id is resolved from the short
 * product name together with the raw hardware id, and the architecture is parsed from its text
 * value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Chipset;
using CameraCompanion.Devices.Private;
using CameraCompanion.Wrappers.Vapix.Param;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;
using Common;
using JetBrains.Annotations;
using Telvonex.Core.Logging;
using VapixSystem = Telvonex.Vapix.Parameters.Properties.System;
using NetworkShare = Telvonex.Vapix.Parameters.Properties.NetworkShare;

namespace CameraCompanion.Devices.Attributes.Private
{
   internal class CameraAttributeRetriever : ICameraAttributeRetriever
   {
      private const string Yes = "yes";
      private readonly IParamClientWrapper paramClientWrapper;

      /// <summary>
      /// Keys fetched together in one request. CreateDeviceAttributes reads each one back by the
      /// same key, so a key added here has no effect until it is also read there.
      /// </summary>
      private static readonly IReadOnlyList<string> RequestParameters = new[]
      {
         Brand.ProdShortName,
         LocalStorage.LocalStorage,
         NetworkShare.NetworkShare,
         VapixSystem.Architecture,
         VapixSystem.HardwareID
      };

      public CameraAttributeRetriever(IParamClientWrapper paramClientWrapper)
      {
         this.paramClientWrapper = paramClientWrapper;
      }

      public async Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct)
      {
         Parameter.RequiresNotNull(device);

         try
         {
            NameValueCollection parameterResponse = await paramClientWrapper.GetParametersAsync(device, RequestParameters, ct);

            return CreateDeviceAttributes(device.SerialNumber, parameterResponse);
         }
         catch (VapixException vapixException)
         {
            Log.Info($"Failed to retrieve device info for {device}. {vapixException}");
            // A bare throw keeps the original stack trace. Only VapixException is logged here; any
            // other failure propagates without a log entry.
            throw;
         }
      }

      private static DeviceAttributes CreateDeviceAttributes(SerialNumber serialNumber, NameValueCollection parameterResponse)
      {
         Architecture architecture = ArchitectureParser.Parse(parameterResponse[VapixSystem.Architecture]);
         // This is an exact, case-sensitive match. A missing key gives null from the collection,
         // and any value other than "yes" gives false.
         bool hasLocalStorage = parameterResponse[LocalStorage.LocalStorage] == Yes;
         bool hasNetworkShare = parameterResponse[NetworkShare.NetworkShare] == Yes;

         var productHardwareId = parameterResponse[VapixSystem.HardwareID];
         var productShortName = parameterResponse[Brand.ProdShortName];

         // The sixth argument is true when either local or network storage is reported. Volume
         // capabilities are always false on this path.
         return new DeviceAttributes(serialNumber, new HardwareId(HardwareIdResolver.GetHardwareId(productShortName, productHardwareId)), architecture, hasLocalStorage, hasNetworkShare, hasLocalStorage || hasNetworkShare, hasVolumeCapabilities: false);
      }
   }
}
