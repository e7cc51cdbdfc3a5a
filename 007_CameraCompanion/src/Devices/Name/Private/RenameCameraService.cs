/*
 * Holds two services whose behaviour depends on the video source inventory setting.
 * RenameCameraService renames one camera. With the setting off, it renames the whole device
 * through IRenameDeviceService. With the setting on, it updates that single video source in the
 * cloud by device id, serial, source index and the current site's resource group. NameService is
 * the entry point for name lookups: it sends device-level queries to the device name service and
 * camera-level queries to whichever strategy the setting selected at construction.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.VideoSource;
using Common.Settings;
using Common.System;
using SerialNumbers = Common.SerialNumber;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Name.Private
{
    internal class RenameCameraService : IRenameCameraService
    {
        private readonly IVideoSourceClientWrapper videoSourceClientWrapper;
        private readonly IDeviceService deviceService;
        private readonly ISiteService siteService;
        private readonly IRenameDeviceService renameDeviceService;
        private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;

        public RenameCameraService(
            IVideoSourceClientWrapper videoSourceClientWrapper,
            IDeviceService deviceService,
            ISiteService siteService,
            IRenameDeviceService renameDeviceService,
            IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting)
        {
            this.videoSourceClientWrapper = videoSourceClientWrapper;
            this.deviceService = deviceService;
            this.siteService = siteService;
            this.renameDeviceService = renameDeviceService;
            this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
        }

        /// <summary>
        /// Returns false without any remote call if there is no current site or no known device for
        /// the camera's serial; otherwise it returns whatever UpdateVideoSourceAsync reports.
        /// </summary>
        public async Task<bool> TryRenameAsync(Camera camera, string newName, CancellationToken ct)
        {
            if (!videoSourceInventoryEnabledSetting.Value)
            {
                // With the setting off, a camera has no name of its own, so renaming it renames
                // its device, and every camera name derived from that device changes with it.
                Debug("Feature toggle off - Using the rename device service.");
                return await renameDeviceService.RenameAsync(camera.SerialNumber, newName, ct);
            }

            if (!siteService.TryGetCurrentSite(out var site))
            {
                Info($"Unable to get current site!");
                return false;
            }

            if (!deviceService.TryGetDevice(camera.SerialNumber, out var device))
            {
                Info($"Unable to find device with serial number {camera.SerialNumber}!");
                return false;
            }

            // The camera's VideoSourceIndex is passed as an int to identify which source of the
            // device is renamed.
            var parameters = new UpdateVideoSourceParameters(
                device.Id, 
                device.SerialNumber,
                (int)camera.VideoSourceIndex,
                site.ToResourceGroupArn(),
                Optional<string>.For(newName)
            );

            return await videoSourceClientWrapper.UpdateVideoSourceAsync(parameters, ct);
        }
    }

    [Telvonex.Core.DependencyInjection.SingleInstance]
    internal class NameService : INameService
    {
        private readonly INameService cameraNameService;
        private readonly INameService deviceNameService;
        private readonly ICameraService cameraService;

        public NameService(
            NameServiceStrategies.IDeviceNameService deviceNameService,
            NameServiceStrategies.IVideoSourceNameService videoSourceNameService,
            IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting,
            ICameraService cameraService
            )
        {
            this.deviceNameService = deviceNameService;
            this.cameraService = cameraService;

            // The setting is read once here, so a later change to it does not switch the camera
            // strategy of this instance.
            if (!videoSourceInventoryEnabledSetting.Value)
            {
                Debug("Feature toggle off - Using the device name service only.");
                // Setting off: the device name service also answers camera queries, deriving
                // camera names from device names.
                this.cameraNameService = deviceNameService;
            }
            else
            {
                cameraNameService = videoSourceNameService;
            }
        }

        /// <summary>
        /// Device name changes always come from the device name service; camera name changes come
        /// from the selected strategy.
        /// </summary>
        public System.IObservable<DeviceNameNotification> DeviceNameObservable => deviceNameService.DeviceNameObservable;

        public System.IObservable<CameraNameNotification> CameraNameObservable => cameraNameService.CameraNameObservable;

        /// <summary>
        /// Serial numbers known to the camera service are answered by the camera strategy, and all
        /// others by the device name service.
        /// </summary>
        public bool TryGetName(SerialNumbers serialNumber, out string name)
        {
            return GetNameService(serialNumber).TryGetName(serialNumber, out name);
        }

        public System.Collections.Generic.IEnumerable<string> GetCameraNames(SerialNumbers serial)
        {
            return cameraNameService.GetCameraNames(serial);
        }

        public string GetNameOrSerialNumber(SerialNumbers serial)
        {
            // Device-level queries always use the device name service, whatever the setting.
            return deviceNameService.GetNameOrSerialNumber(serial);
        }

        public bool TryGetName(CameraId cameraId, out string name)
        {
            return cameraNameService.TryGetName(cameraId, out name);
        }

        public string GetNameOrEmpty(CameraId cameraId)
        {
            return cameraNameService.GetNameOrEmpty(cameraId);
        }

        public System.Collections.Generic.IEnumerable<string> GetNamesForDevices(System.Collections.Generic.IEnumerable<SerialNumbers> serialNumbers)
        {
            return deviceNameService.GetNamesForDevices(serialNumbers);
        }

        private INameService GetNameService(SerialNumbers serialNumber)
        {
            if (cameraService.TryGetDevice(serialNumber, out _))
            {
                return cameraNameService;
            }

            return deviceNameService;
        }
    }
}
