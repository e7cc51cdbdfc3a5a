/*
 * Adapts the camera model to the light-control client: turning the light on or off and reading its
 * state convert the camera's device to a VAPIX device and pass the call through, while light
 * support is read from cached device capabilities instead of the camera.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.LightControl;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;

namespace CameraCompanion.LiveView.Light.Private
{
    internal class LightControlService : ILightControlService
    {
        private readonly ILightControlClient lightControlClient;
        private readonly IDeviceCapabilitiesCache deviceCapabilitiesCache;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public LightControlService(
            ILightControlClient lightControlClient,
            IDeviceCapabilitiesCache deviceCapabilitiesCache,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.lightControlClient = lightControlClient;
            this.deviceCapabilitiesCache = deviceCapabilitiesCache;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task TurnLightOnAsync(Camera camera, int lightLevel, CancellationToken token)
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(camera.Device);
            // The light level is passed as given with no range check, and client errors propagate
            // to the caller, where LightControlViewModel catches VapixException.
            await lightControlClient.TurnLightOnAsync(vapixDevice, lightLevel, token);
        }

        public async Task TurnLightOffAsync(Camera camera, CancellationToken token)
        {
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(camera.Device);
            await lightControlClient.TurnLightOffAsync(vapixDevice, token);
        }

        public async Task<bool> GetLightExistsAsync(Camera camera)
        {
            // Looked up by serial number in the capabilities cache, and takes no cancellation
            // token unlike the other calls.
            var deviceCapabilities = await deviceCapabilitiesCache.GetDeviceCapabilitiesAsync(camera.SerialNumber);

            return deviceCapabilities.HasLightSupport;
        }

        public async Task<bool> IsLightOnAsync(Camera camera, CancellationToken token)
        {
            return await lightControlClient.GetIsLightOnAsync(toVapixDeviceConverter.ToVapixDevice(camera.Device), token);
        }
    }
}
