/*
 * Collects the configuration sheet values of one non-camera device. The connectivity check runs
 * first and decides the rest: when it is not Ok, the result keeps only the name, the cached
 * address and the status, and no further request is made. Otherwise one parameter request supplies
 * the DHCP, model, firmware and product type values, then an IPv6 status request follows. The
 * product type parsed from the parameters selects how the date and time are read. A failed
 * parameter or IPv6 request is logged and becomes a default value instead of an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Param;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.TimeSettings;
using CameraCompanion.Wrappers.Vapix.Param;
using NetworkParameters = Telvonex.Vapix.Parameters.Network;
using BrandParameters = Telvonex.Vapix.Parameters.Brand;
using PropertiesParameters = Telvonex.Vapix.Parameters.Properties;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet
{
    /// <summary>
    /// Gathers the values of one other device (a speaker and the like) for the configuration sheet,
    /// in the way the camera sequence gathers a camera's general data. A device without contact
    /// gets only its name, address and connection status; a value that cannot be read stays
    /// empty.
    /// </summary>
    internal class OtherDeviceConfigurationSheetSequence : IOtherDeviceConfigurationSheetSequence
    {
        /// <summary>
        /// Compared with the boot protocol value by exact, case-sensitive equality; any other value
        /// counts as not DHCP.
        /// </summary>
        private const string Dhcp = "dhcp";

        /// <summary>
        /// Read in one root-user request. BootProto feeds the DHCP flag, ProdType the date and time
        /// lookup, and the other two the model and firmware values.
        /// </summary>
        private static readonly List<string> RequestParameters = new List<string>
        {
            NetworkParameters.BootProto,
            BrandParameters.ProdShortName,
            BrandParameters.ProdType,
            PropertiesParameters.Firmware.Version
        };

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IIpAddressDeviceClient ipAddressDeviceClient;
        private readonly IConnectivityService connectivityService;
        private readonly INameService nameService;
        private readonly IIpAddressCache ipAddressCache;
        private readonly IDateTimeService dateTimeService;

        public OtherDeviceConfigurationSheetSequence(
            IParamClientWrapper paramClientWrapper,
            IIpAddressDeviceClient ipAddressDeviceClient,
            IConnectivityService connectivityService,
            INameService nameService,
            IIpAddressCache ipAddressCache,
            IDateTimeService dateTimeService)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.ipAddressDeviceClient = ipAddressDeviceClient;
            this.connectivityService = connectivityService;
            this.nameService = nameService;
            this.ipAddressCache = ipAddressCache;
            this.dateTimeService = dateTimeService;
        }

        public async Task<OtherDeviceConfigurationData> GetConfigurationDataAsync(Device device, CancellationToken ct)
        {
            ConnectionStatus connectionStatus = (await this.connectivityService.CheckConnectivityAsync(ProductType.Device, device, ct)).ToConnectionStatus();
            // Name and address come from local services, so they are filled in even for an
            // unreachable device.
            string name = this.nameService.GetNameOrSerialNumber(device.SerialNumber);
            string address = this.ipAddressCache.Get(device.SerialNumber).Address;
            if (connectionStatus != ConnectionStatus.Ok)
            {
                Log.Info($"Failed to retrieve data for the configuration sheet, {device} has connection status {connectionStatus}");
                // IPv6 shows as Unknown, and DHCP, model, firmware and date stay null.
                return new OtherDeviceConfigurationData(device, connectionStatus, name, address, Ipv6Status.Unknown, null, null, null, null);
            }

            NameValueCollection parameters = await TryRetrieveValueAsync(
                this.paramClientWrapper.GetParametersAsync(device, UserGroup.Root, RequestParameters, ct), "parameter info");
            // If this request fails, the status is the enum's default value, which is not
            // necessarily Unknown.
            Ipv6Status ipv6Status = await TryRetrieveValueAsync(this.ipAddressDeviceClient.GetIpv6StatusAsync(device, ct), "Ipv6 status");
            DateTime? dateTime = null;
            // The date request needs the product type from the parameters, so without parameters
            // there is no date.
            if (parameters != null)
            {
                var response = await this.dateTimeService.GetDateTimeAsync(device, ProductTypeParser.Parse(parameters[BrandParameters.ProdType]), ct);
                // A response without a result leaves the date null. Exceptions from this call are
                // not caught here.
                dateTime = response.TryGetResult(out var value) ? value : default(DateTime?);
            }

            // DHCP is null when the parameters failed, and true only when BootProto is exactly
            // "dhcp". Model and firmware are null without parameters or when the collection lacks
            // that key.
            return new OtherDeviceConfigurationData(
                device,
                connectionStatus,
                name,
                address,
                ipv6Status,
                parameters == null ? default(bool?) : parameters[NetworkParameters.BootProto] == Dhcp,
                parameters?[BrandParameters.ProdShortName],
                parameters?[PropertiesParameters.Firmware.Version],
                dateTime);
        }

        /// <summary>
        /// Awaits a task the caller has already started. Only the caught exception type becomes
        /// default(T), which is null for reference types; other exception types propagate.
        /// </summary>
        private static async Task<T> TryRetrieveValueAsync<T>(Task<T> task, string valueDescriptor)
        {
            try
            {
                return await task;
            }
            catch (VapixException vex)
            {
                Log.Info($"Failed to get {valueDescriptor} from device. Error: {vex.Message}");
                return default;
            }
        }
    }
}
