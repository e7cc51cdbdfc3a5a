/*
 * Works out which VAPIX APIs a device offers, along with its firmware version and product type.
 * API discovery runs first, and its result decides where the rest of the data comes from. Basic
 * device information is preferred, param.cgi comes second, and the info client is used when the
 * device reports neither. All results go into one ApiDescriptions object. Each call queries the
 * device again, since nothing is cached here.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Param;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.ApiDiscovery;
using Telvonex.Vapix.Nvr.Info;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters.Properties;

namespace CameraCompanion.Devices.Api.Private
{
    internal class ApiDescriptionsRetriever : IApiDescriptionsRetriever
    {
        private readonly IApiDiscoveryClient apiDiscoveryClient;
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IInfoClient infoClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ApiDescriptionsRetriever(IApiDiscoveryClient apiDiscoveryClient,
            IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
            IParamClientWrapper paramClientWrapper,
            IInfoClient infoClient,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.apiDiscoveryClient = apiDiscoveryClient;
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
            this.paramClientWrapper = paramClientWrapper;
            this.infoClient = infoClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// Discovery has to finish before GetAdditionalInfoAsync runs, because the discovered list
        /// picks the source for firmware version and product type. Exceptions from any client call
        /// propagate to the caller.
        /// </summary>
        public async Task<IApiDescriptions> GetAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            var availableApis = await GetApisAsync(device, ct);
            var (firmwareVersion, productType) = await GetAdditionalInfoAsync(device, availableApis, ct);

            return new ApiDescriptions(availableApis, firmwareVersion, productType);
        }

        /// <summary>
        /// Entries whose version string System.Version cannot parse are logged and dropped, so the
        /// returned list can be shorter than the discovered one. For example, "1.3" becomes Version
        /// 1.3, but "1" fails TryParse because a major and a minor part are both required.
        /// </summary>
        private async Task<IImmutableList<Api>> GetApisAsync(Device device, CancellationToken ct)
        {
            Log.Info($"Retrieving API descriptions for {device}.");

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            var apis = await apiDiscoveryClient.GetApiListAsync(vapixDevice, ct).ConfigureAwait(false);

            Log.Info($"Retrieved descriptions for {device}: {string.Join(", ", apis.Select((api) => api.Name))}.");

            var builder = ImmutableArray.CreateBuilder<Api>();
            foreach (ApiInformation api in apis)
            {
                if (Version.TryParse(api.Version, out Version version))
                {
                    builder.Add(new Api(api.Id, version));
                }
                else
                {
                    Log.Warn($"Unable to parse API version on {device}. API: {api.Id} Version: {api.Version}.");
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// The checks run in a fixed order, so a device that lists both basic-device-info and
        /// param-cgi always takes the basic device information path. Ids are compared ordinally, so
        /// the case must match exactly.
        /// </summary>
        private async Task<(string firmwareVersion, ProductType productType)> GetAdditionalInfoAsync(Device device, IImmutableList<Api> availableApis, CancellationToken ct)
        {
            if(availableApis.Contains(api => api.Id.Equals("basic-device-info", StringComparison.Ordinal)))
            {
                Log.Info($"Retrieving information for {device} using basic device information.");
                return await GetAdditionalInfoUsingBasicDeviceInfoAsync(device, ct).ConfigureAwait(false);
            }
            if (availableApis.Contains(api => api.Id.Equals("param-cgi", StringComparison.Ordinal)))
            {
                Log.Info($"Retrieving information for {device} using param.cgi.");
                return await GetAdditionalInfoUsingParamCgiAsync(device, ct).ConfigureAwait(false);
            }

            Log.Info($"Retrieving information for {device} using ACR API.");
            VapixDevice vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // Without either interface the product type is fixed to PritaRo rather than read from
            // the device.
            return (await infoClient.GetFirmwareVersionAsync(vapixDevice, ct), ProductType.PritaRo);
        }

        /// <summary>
        /// Both values come from a single GetAllPropertiesAsync call.
        /// </summary>
        private async Task<(string firmwareVersion, ProductType productType)> GetAdditionalInfoUsingBasicDeviceInfoAsync(Device device, CancellationToken ct)
        {
            var basicDeviceInformation = await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct).ConfigureAwait(false);

            return (basicDeviceInformation.FirmwareVersion, basicDeviceInformation.ProductType);
        }

        private async Task<(string firmwareVersion, ProductType productType)> GetAdditionalInfoUsingParamCgiAsync(Device device, CancellationToken ct)
        {
            // Brand.ProdType and the firmware version are fetched in one request, and the result
            // is indexed with the same property keys. The product type text is converted to a
            // ProductType by ProductTypeParser.
            var productInfo = await paramClientWrapper.GetParametersAsync(device, new[] { Brand.ProdType, Telvonex.Vapix.Parameters.Properties.Firmware.Version }, ct);

            string firmwareVersion = productInfo[Telvonex.Vapix.Parameters.Properties.Firmware.Version];
            ProductType productType = ProductTypeParser.Parse(productInfo[Brand.ProdType]);

            return (firmwareVersion, productType);
        }
    }
}
