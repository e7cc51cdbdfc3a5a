/*
 * Reads how many video sources a device reports by requesting a single parameter through the Vapix
 * parameter client and parsing it. A device with no cached connection info, a count the parser
 * cannot supply, or a VapixException all come back as a failed ServiceResponse. Other exceptions
 * are not caught.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Parameters;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;

namespace CameraCompanion.Cameras.VideoSourceCount.Private
{
    internal class VideoSourceCountRetriever : IVideoSourceCountRetriever
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDeviceFactory deviceFactory;
        private readonly IVapixParametersParser vapixParametersParser;
        private readonly IIpAddressCache ipAddressCache;

        /// <summary>
        /// Only ImageSource.NbrOfSources is requested; the list is shared by all calls.
        /// </summary>
        private static readonly IReadOnlyList<string> RequestParametersInternal = new List<string> { ImageSource.NbrOfSources };

        public VideoSourceCountRetriever(
            IParamClientWrapper paramClientWrapper,
            IDeviceFactory deviceFactory,
            IVapixParametersParser vapixParametersParser,
            IIpAddressCache ipAddressCache
        )
        {
            this.paramClientWrapper = paramClientWrapper;
            this.deviceFactory = deviceFactory;
            this.vapixParametersParser = vapixParametersParser;
            this.ipAddressCache = ipAddressCache;
        }

        public async Task<ServiceResponse<int>> TryGetAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Without cached connection info, the device is not contacted at all.
            if (this.ipAddressCache.HasConnectionInfo(serialNumber) == false)
            {
                return ServiceResponse<int>.FailedResponse;
            }

            try
            {
                // A device object is created from the serial number on each call, and ct is passed
                // through to the request.
                var parameters = await this.paramClientWrapper.GetParametersAsync(this.deviceFactory.Create(serialNumber), RequestParametersInternal, ct);

                var videoSourceCount = this.vapixParametersParser.GetVideoSourceCount(parameters);

                // When the parser returns no value, the result is a failed response, not zero.
                return videoSourceCount.HasValue
                           ? new ServiceResponse<int>(videoSourceCount.Value)
                           : ServiceResponse<int>.FailedResponse;
            }
            catch (VapixException ex)
            {
                // Only VapixException is caught and logged; cancellation and other exceptions
                // propagate to the caller.
                Log.Warn($"Exception when trying to get video source count from camera. Exception: {ex}");
                return ServiceResponse<int>.FailedResponse;
            }
        }
    }
}
