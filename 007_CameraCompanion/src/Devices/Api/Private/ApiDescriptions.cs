/*
 * Answers whether a device offers an API with a given id at or above a minimum version. It checks
 * ApiOverride's fixed table first and only then the device's reported API list.
 */
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Devices.Api.Private
{
	internal sealed class ApiDescriptions : IApiDescriptions
    {
        private readonly IImmutableList<Api> apiList;
        private readonly string firmwareVersion;
        private readonly ProductType productType;
        
        public ApiDescriptions(IImmutableList<Api> apiList, string firmwareVersion, ProductType productType)
        {
            Parameter.RequiresNotNull(apiList, nameof(apiList));

            this.apiList = apiList;
            this.firmwareVersion = firmwareVersion;
            this.productType = productType;
        }

        public bool HasApi(string apiKey, System.Version minVersion)
        {
            var shouldBeOverridden =
                ApiOverride.ShouldBeOverridden(apiKey, firmwareVersion, productType, out var overrideApiValue);
            // An override's value wins outright. Otherwise a null minVersion accepts any version
            // of a matching id, so an entry at 1.2 passes for null or 1.0 but not for 2.0.
            return shouldBeOverridden ? overrideApiValue : apiList.Contains(api => api.Id == apiKey && (minVersion == null || api.Version >= minVersion));
        }
    }
}
