/*
 * Fetches a device's brand information from a CGI on the device with a basic-auth HTTP GET, run
 * through the request policy service. The JSON object under "Brand" is mapped to DeviceBrandInfo.
 * An unusable address, an empty response or bad JSON gives an UnknownDeviceBrandInfo. Other
 * failures, such as network errors, reach the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Wrappers.RequestPolicy;
using Common;
using Common.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CameraCompanion.Devices.ProductInfo.Private
{
    internal class DeviceBrandClient : IDeviceBrandClient
    {
        /// <summary>
        /// The address fills {0}, so it must form a valid URI host part.
        /// </summary>
        private const string BrandInformationUrl = "http://{0}/telvonex-cgi/prod_brand_info/getbrand.cgi";

        private const string ResponseRootPropertyName = "Brand";

        private readonly IBasicAuthenticationWebTaskClient webTaskClient;
        private readonly IRequestPolicyService requestPolicyService;

        public DeviceBrandClient(
            IBasicAuthenticationWebTaskClient webTaskClient,
            IRequestPolicyService requestPolicyService)
        {
            this.webTaskClient = webTaskClient;
            this.requestPolicyService = requestPolicyService;
        }

        public async Task<DeviceBrandInfo> GetBrandInfoAsync(string address, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(address, nameof(address));

            // Declared outside the try so the JSON catch can log the raw response text.
            string? response = null;

            try
            {
                var uri = new Uri(BrandInformationUrl.FormatInvariant(address));

                // The HTTP call is passed as a delegate so the policy service controls how it is
                // executed for this URI.
                response = await
                    requestPolicyService
                        .ExecuteDeviceRequestAsync(
                            () => webTaskClient.GetStringAsync(uri, ct),
                            uri);

                return ParseResponse(response);
            }
            catch (UriFormatException e)
            {
                Log.Warn($"Invalid address: {address}. {e}");
                return new UnknownDeviceBrandInfo();
            }
            catch (JsonException e)
            {
                Log.Warn($"Unable to deserialize brand info: {address}, Response: {response}, Error: {e}");
                return new UnknownDeviceBrandInfo();
            }
        }

        private static DeviceBrandInfo ParseResponse(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return new UnknownDeviceBrandInfo();
            }

            return JObject
                .Parse(response)
                .SelectToken(ResponseRootPropertyName)
                .ToObject<DeviceBrandInfo>();
        }
    }

    /// <summary>
    /// Sentinel result with empty strings and Camera as product type, used wherever brand info
    /// cannot be read.
    /// </summary>
    internal class UnknownDeviceBrandInfo : DeviceBrandInfo
    {
        internal UnknownDeviceBrandInfo()
            : base(
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                ProductType.Camera)
        {
        }
    }
}
