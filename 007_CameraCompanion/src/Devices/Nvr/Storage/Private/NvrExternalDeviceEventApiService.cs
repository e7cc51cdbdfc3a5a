/*
 * Turns event delivery for one camera on or off on an NVR. Each call converts the device to its
 * Vapix form and checks whether "ext-ip-dev-info" is available at version 2.0 or later. If it is,
 * the V2 external-device client is used; otherwise the call falls back to the events-enabled
 * client. Success returns true, a VapixException is logged and returns false, and other exceptions
 * reach the caller.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Nvr.Event;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Api;
using Common;

namespace CameraCompanion.Devices.Nvr.Storage.Private
{
    internal class NvrExternalDeviceEventApiService : INvrExternalDeviceEventApiService
    {
        /// <summary>
        /// Passed to the API availability check; devices below this version use the events-enabled
        /// client instead of the V2 client.
        /// </summary>
        private static readonly Version MinimumExternalDeviceApi = new Version(2, 0);
        private readonly IApiService apiService;
        private readonly IEventsEnabledClient eventsEnabledClient;
        private readonly Telvonex.Vapix.Nvr.ExternalDevice.IExternalDeviceClientV2 externalDeviceClientV2;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public NvrExternalDeviceEventApiService(IApiService apiService, IEventsEnabledClient eventsEnabledClient,
            Telvonex.Vapix.Nvr.ExternalDevice.IExternalDeviceClientV2 externalDeviceClientV2,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.apiService = apiService;
            this.eventsEnabledClient = eventsEnabledClient;
            this.externalDeviceClientV2 = externalDeviceClientV2;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// The camera serial must be non-null and not whitespace. The V2 client takes it as a
        /// string, while the fallback client is given the SerialNumber itself.
        /// </summary>
        public async Task<bool> TryEnableEventsAsync(Device device, SerialNumber cameraSerialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNullOrWhiteSpace(cameraSerialNumber);

            Log.Info($"Enabling events on {device}.");

            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

                // API availability is checked again on every call rather than stored.
                if (await IsExternalDeviceApiAvailableAsync(device, ct))
                {
                    await externalDeviceClientV2.SetEventsEnabledStateAsync(vapixDevice, cameraSerialNumber.ToString(), true, ct);
                    return true;
                }

                await eventsEnabledClient.SetEventsEnabledAsync(vapixDevice, cameraSerialNumber, ct);
                return true;
            }
            catch (Telvonex.Vapix.VapixException e)
            {
                Log.Warn($"Failed to enable events on NVR {device}. {e}.");
                return false;
            }
        }

        /// <summary>
        /// The precondition differs from TryEnableEventsAsync: it checks IsEmpty rather than
        /// whitespace. Both clients receive the serial as a string here.
        /// </summary>
        public async Task<bool> TryDisableEventsAsync(Device device, SerialNumber cameraSerialNumber, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(!cameraSerialNumber.IsEmpty);

            Log.Info($"Disabling events on {device}.");

            try
            {
                var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);

                if (await IsExternalDeviceApiAvailableAsync(device, ct))
                {
                    await externalDeviceClientV2.SetEventsEnabledStateAsync(vapixDevice, cameraSerialNumber.ToString(), false, ct);
                    return true;
                }

                await eventsEnabledClient.SetEventsDisabledAsync(vapixDevice, cameraSerialNumber.ToString(), ct);
                return true;
            }
            catch (Telvonex.Vapix.VapixException e)
            {
                Log.Warn($"Failed to disable events on NVR {device}. {e}.");
                return false;
            }
        }

        private async Task<bool> IsExternalDeviceApiAvailableAsync(Device device, CancellationToken ct)
        {
            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return await apiService.IsApiAvailableAsync(device, "ext-ip-dev-info", ct, MinimumExternalDeviceApi)
                .ConfigureAwait(false);
        }
    }
}
