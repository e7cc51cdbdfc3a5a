/*
 * Hands out audio transmission objects for a camera, built by an injected factory keyed on serial
 * number. Both Provide overloads first check that the device is still known and throw
 * CameraRemovedException if it is not, and the CameraId overload also resolves the camera to get
 * its serial number.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using Common;
using System;

namespace CameraCompanion.LiveView.Private.AudioTransmission
{
    internal class AudioTransmissionProvider : IAudioTransmissionProvider
    {
        private readonly ICameraService cameraService;
        private readonly IDeviceService deviceService;
        private readonly Func<SerialNumber, IAudioTransmission> provider;

        //DI
        public AudioTransmissionProvider(
            ICameraService cameraService,
            IDeviceService deviceService,
            Func<SerialNumber, IAudioTransmission> provider)
        {
            this.cameraService = cameraService;
            this.deviceService = deviceService;
            this.provider = provider;
        }
        public IAudioTransmission Provide(CameraId cameraId)
        {
            if (!cameraService.TryGetCamera(cameraId, out var camera))
            {
                // Handle camera IDs belonging to removed cameras
                throw new CameraRemovedException();
            }
            return provider(camera.SerialNumber);
        }

        /// <summary>
        /// This overload checks session membership through the device service instead of looking
        /// the camera up by id.
        /// </summary>
        public IAudioTransmission Provide(SerialNumber serialNumber)
        {
            if (!deviceService.IsSerialNumberInSession(serialNumber))
            {
                throw new CameraRemovedException();
            }
            return provider(serialNumber);
        }
         
    }
}
