/*
 * Builds one Request per cloud bridge operation asynchronously, taking the DTO that forms each
 * call's payload; the other areas' request builders are synchronous.
 */
using System.Threading.Tasks;
using NorraRia.Common;

namespace NorraRia.CloudBridge.Configuration.Private
{
    internal interface ICloudBridgeRequestBuilder
    {
        Task<Request> BuildSetConfigurationRequestAsync(CloudBridgeConfigurationDto dto);

        Task<Request> BuildGetDeviceConfigurationRequestAsync();

        Task<Request> BuildAddDeviceConfigurationRequestAsync(DeviceConfigurationDto config);

        /// <summary>
        /// Deletion takes a DTO here, while the client interface takes only a serial number.
        /// </summary>
        Task<Request> BuildDeleteDeviceConfigurationRequestAsync(DeleteDeviceDto deleteDeviceDto);

        Task<Request> BuildUpdateAccessTokenRequestAsync(AccessTokenDto accessToken);
    }
}
