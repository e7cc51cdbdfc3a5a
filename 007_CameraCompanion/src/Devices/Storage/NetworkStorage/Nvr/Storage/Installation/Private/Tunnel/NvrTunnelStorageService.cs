/*
 * Registers a camera on an NVR as an external device reachable over IPv6, or refreshes an existing
 * registration, using the given stream credentials. Both methods first enable IPv6 on the camera
 * and wait for it to report an address. They then send that address with the camera's serial
 * number to the NVR storage API. Every failure, whether a missing address, a false API result or a
 * VapixException, is logged and reported as false.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.ExceptionHandling;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices.Nvr.Storage;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation.Private.Tunnel
{
    internal class NvrTunnelStorageService : INvrTunnelStorageService
    {
        private readonly INvrStorageApiService nvrStorageApiService;
        private readonly IIpv6DeviceStorageService ipv6DeviceStorageService;

        public NvrTunnelStorageService(INvrStorageApiService nvrStorageApiService, IIpv6DeviceStorageService ipv6DeviceStorageService)
        {
            this.nvrStorageApiService = nvrStorageApiService;
            this.ipv6DeviceStorageService = ipv6DeviceStorageService;
        }

        /// <summary>
        /// All three arguments must be non-null. Exceptions other than VapixException, including
        /// cancellation, are not caught and reach the caller.
        /// </summary>
        public async Task<bool> CreateExternalDeviceAsync(Device nvrDevice, Device cameraDevice, NetworkCredential streamCredentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(nvrDevice, nameof(nvrDevice));
            Parameter.RequiresNotNull(cameraDevice, nameof(cameraDevice));
            Parameter.RequiresNotNull(streamCredentials, nameof(streamCredentials));

            try
            {
                // The camera may be reconfigured here. A null, empty or whitespace-only address
                // means IPv6 could not be obtained, and the NVR is not contacted.
                var cameraIpv6Address = await ipv6DeviceStorageService.TryEnableIpv6AndWaitForDeviceAsync(cameraDevice, ct);

                if (string.IsNullOrWhiteSpace(cameraIpv6Address))
                {
                    Log.Warn($"Failed to retrieve required ipv6 address for {cameraDevice}.");
                    return false;
                }

                Log.Info($"Configuring {cameraDevice} with external device on {nvrDevice} using ip {cameraIpv6Address}.");

                // The NVR is told to reach the camera at its IPv6 address, identifying it by
                // serial number and using the stream credentials.
                var externalDeviceAdded = await nvrStorageApiService
                    .CreateExternalDeviceAsync(nvrDevice, cameraDevice.SerialNumber, streamCredentials, cameraIpv6Address, ct);

                if (!externalDeviceAdded)
                {
                    Log.Warn($"Failed to create NVR external device {cameraDevice} on {nvrDevice}");
                }

                // This passes the API's own success flag through. A false result has already been
                // logged above.
                return externalDeviceAdded;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to create NVR external device {cameraDevice} on {nvrDevice}. {e}.");
            }
            return false;
        }

        /// <summary>
        /// This mirrors CreateExternalDeviceAsync step for step, with the same preconditions and
        /// false-on-failure contract, but asks the NVR to update an existing external device.
        /// </summary>
        public async Task<bool> UpdateExternalDeviceAsync(Device nvrDevice, Device cameraDevice, NetworkCredential streamCredentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(nvrDevice, nameof(nvrDevice));
            Parameter.RequiresNotNull(cameraDevice, nameof(cameraDevice));
            Parameter.RequiresNotNull(streamCredentials, nameof(streamCredentials));
           
            try
            {
                // The IPv6 address is fetched again rather than reused, so the update carries the
                // camera's current address.
                var cameraIpv6Address = await ipv6DeviceStorageService.TryEnableIpv6AndWaitForDeviceAsync(cameraDevice, ct);

                if (string.IsNullOrWhiteSpace(cameraIpv6Address))
                {
                    Log.Warn($"Failed to retrieve required ipv6 address for {cameraDevice}.");
                    return false;
                }

                Log.Info($"Configuring {cameraDevice} with external device on {nvrDevice} using ip {cameraIpv6Address}.");

                var externalDeviceUpdated = await nvrStorageApiService
                    .UpdateExternalDeviceAsync(nvrDevice, cameraDevice.SerialNumber, streamCredentials, cameraIpv6Address, ct);

                if (!externalDeviceUpdated)
                {
                    Log.Warn($"Failed to update NVR external device {cameraDevice} on {nvrDevice}");
                }

                // True only when the NVR reports the update succeeded.
                return externalDeviceUpdated;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to update NVR external device {cameraDevice} on {nvrDevice}. {e}.");
            }
            return false;
        }

    }
}
