/*
 * Finds a device's processor architecture and passes it to a subclass that builds the matching
 * install information. BuildAsync is the entry point: it checks the device, gets the architecture
 * from GetArchitectureAsync, then calls the abstract BuildAcapInfoAsync with that result and the
 * product type. The architecture comes from one of two device queries, chosen by product type.
 * Both raw strings go through ArchitectureParser.Parse.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Vapix.Param.InputParameters;
using Telvonex.Vapix.Param.Web;
using Telvonex.Vapix.Parameters.Properties;

using CameraCompanion.Devices.Chipset;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Devices.Applications.Acaps
{
    internal abstract class AcapInfoBuilder : IAcapInfoBuilder
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
        /// <summary>
        /// This is a one-entry key list for the param query, and the same key is then used to index
        /// the returned result.
        /// </summary>
        private readonly string[] vapixParameters = new[] { Telvonex.Vapix.Parameters.Properties.System.Architecture };

        protected AcapInfoBuilder(IParamClientWrapper paramClientWrapper, IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
        }

        public async Task<AcapInstallInfo> BuildAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var architecture = await GetArchitectureAsync(device, productType, ct);
            return await BuildAcapInfoAsync(architecture, productType, ct);
        }

        private async Task<Architecture> GetArchitectureAsync(Device device, ProductType productType, CancellationToken ct)
        {
            // PritaRo devices are read through the basic device information properties instead of
            // the param query.
            if(productType == ProductType.PritaRo)
            {
                var properties = await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(device, ct);
                return ArchitectureParser.Parse(properties.Architecture);
            }

            var productArchitecture = (await paramClientWrapper.GetParametersAsync(device, vapixParameters, ct))[Telvonex.Vapix.Parameters.Properties.System.Architecture];
            return ArchitectureParser.Parse(productArchitecture);
        }

        protected abstract Task<AcapInstallInfo> BuildAcapInfoAsync(Architecture architecture, ProductType type, CancellationToken ct);
    }
}
