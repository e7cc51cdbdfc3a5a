/*
 * Looks up device and camera names in the video source cache and publishes camera renames to
 * subscribers. A camera is matched to a video source by its serial number plus its video source
 * index, and index 0 stands for the device as a whole. Updated video source events are traced from
 * the device id, through the cached video source list, to a camera, and then emitted on the camera
 * name subject. Device name observation and the remaining serial-number APIs throw
 * NotSupportedException.
 */
namespace CameraCompanion.Devices.Name.Private.NameServiceStrategies
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Logging;
    using CameraCompanion.NorraRia.Events;
    using CameraCompanion.NorraRia.Events.Notifications;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.VideoSources;
    using global::Common;
    using global::Common.ReactiveExtensions;

    internal class VideoSourceNameService : IVideoSourceNameService
    {
        private readonly IVideoSourceService videoSourceService;
        private readonly ICameraService cameraService;
        private readonly IDeviceService deviceService;
        /// <summary>
        /// Built with a callback that creates a notification for each index 0 camera whose name is
        /// currently cached.
        /// </summary>
        private readonly CustomReplaySubject<DeviceNameNotification> deviceNameSubject;
        /// <summary>
        /// Built with a callback that creates a notification for each camera, at any index, whose
        /// name is currently cached.
        /// </summary>
        private readonly CustomReplaySubject<CameraNameNotification> cameraNameSubject;
        private readonly IDisposable observableVideoSourceSubscription;

        public VideoSourceNameService(IVideoSourceService videoSourceService, ICameraService cameraService, IDeviceService deviceService, IVideoSourceEventNotifier videoSourceEventNotifier)
        {
            this.videoSourceService = videoSourceService;
            this.cameraService = cameraService;
            this.deviceService = deviceService;
            this.deviceNameSubject = new CustomReplaySubject<DeviceNameNotification>(this.NotifyCurrentDeviceNames);
            this.cameraNameSubject = new CustomReplaySubject<CameraNameNotification>(this.NotifyCurrentCameraNames);
            // Subscribed after both subjects are assigned, so OnVideoSourceChanged never sees an
            // unset cameraNameSubject.
            this.observableVideoSourceSubscription = videoSourceEventNotifier.VideoSourceEvent.Subscribe(this.OnVideoSourceChanged);
        }

        public IObservable<DeviceNameNotification> DeviceNameObservable => throw new NotSupportedException("Use DeviceNameService");

        public IObservable<CameraNameNotification> CameraNameObservable => this.cameraNameSubject;

        public bool TryGetName(SerialNumber serialNumber, out string name)
        {
            // Only the index 0 camera stands for the device. A device with cameras at indexes 0
            // and 1 resolves to the index 0 camera. SingleOrDefault throws if two cameras share
            // this serial number at index 0.
            var camera = this.cameraService.Cameras.SingleOrDefault(c => (c.SerialNumber == serialNumber) && c.VideoSourceIndex == 0);
            if (camera == null)
            {
                Log.Debug($"Couldn't find camera with serial number {serialNumber}!");
                name = null;
                return false;
            }

            return this.videoSourceService.TryGetName(camera, out name);
        }

        public IEnumerable<string> GetCameraNames(SerialNumber serialNumber)
        {
            // Every video source of the device is included, not only index 0. Cameras without a
            // cached name are skipped, so the result can be shorter than the camera count, or
            // empty.
            var cameras = this.cameraService.Cameras.Where(c => c.SerialNumber == serialNumber).ToArray();
            var result = new List<string>();

            foreach (var camera in cameras)
            {
                if (this.videoSourceService.TryGetName(camera, out var name))
                {
                    result.Add(name);
                }
            }

            return result;
        }

        public string GetNameOrSerialNumber(SerialNumber serialNumber) => throw new NotSupportedException("API to be removed in ACCW-5547");

        public bool TryGetName(CameraId cameraId, out string name)
        {
            // An unknown camera id and a camera with no cached name both return false with a null
            // name.
            if (this.cameraService.TryGetCamera(cameraId, out var camera))
            {
                return this.videoSourceService.TryGetName(camera, out name);
            }

            name = null;
            return false;
        }

        /// <summary>
        /// Returns string.Empty, never null, when no name is found.
        /// </summary>
        public string GetNameOrEmpty(CameraId cameraId) => this.TryGetName(cameraId, out var name) ? name : string.Empty;

        public IEnumerable<string> GetNamesForDevices(IEnumerable<SerialNumber> serialNumbers) => throw new NotSupportedException("API to be removed in ACCW-5547");

        public void Dispose()
        {
            this.deviceNameSubject.Dispose();
            this.cameraNameSubject.Dispose();
            this.observableVideoSourceSubscription.Dispose();
        }

        private IEnumerable<DeviceNameNotification> NotifyCurrentDeviceNames()
        {
            var result = new List<DeviceNameNotification>();
            // Filtering to index 0 gives one notification per device, keyed by serial number
            // rather than camera id.
            foreach (var camera in this.cameraService.Cameras.Where(c => c.VideoSourceIndex == 0))
            {
                if (this.videoSourceService.TryGetName(camera, out var name))
                {
                    result.Add(new DeviceNameNotification(camera.SerialNumber, name));
                }
            }

            return result;
        }

        private IEnumerable<CameraNameNotification> NotifyCurrentCameraNames()
        {
            var result = new List<CameraNameNotification>();
            foreach (var camera in this.cameraService.Cameras)
            {
                if (this.videoSourceService.TryGetName(camera, out var name))
                {
                    result.Add(new CameraNameNotification(camera.Id, name));
                }
            }

            return result;
        }

        private void OnVideoSourceChanged(VideoSourceEventNotification notification)
        {
            // Created and Deleted events are ignored, and only renames are published.
            if (notification.Action != VideoSourceEventAction.Updated)
            {
                return;
            }

            var camera = this.GetCamera(notification);
            if (camera == null)
            {
                return;
            }

            // The name comes from the notification rather than the cache, so the pushed value does
            // not depend on whether VideoSourceService has already applied this same update.
            this.cameraNameSubject.OnNext(new CameraNameNotification(camera.Id, notification.Name));
        }

        private Camera GetCamera(VideoSourceEventNotification notification)
        {
            // Each missing link logs at debug level and returns null, so the event is silently
            // dropped.
            if (!this.deviceService.TryGetDeviceById(notification.DeviceId, out var device))
            {
                Log.Debug($"Unable to find device by id {notification.DeviceId}.");
                return null;
            }

            if (!this.videoSourceService.TryGetVideoSourcesForDevice(device.SerialNumber, out var videoSources))
            {
                Log.Debug($"Unable to find any video source for device id {notification.DeviceId}.");
                return null;
            }

            // The video source is found by id, but the camera is matched by the video source's
            // Index.
            var videoSource = videoSources.FirstOrDefault(vs => vs.Id == notification.VideoSourceId);
            if (videoSource == null)
            {
                Log.Debug($"Unable to find video source with id {notification.VideoSourceId}.");
                return null;
            }

            // Example: a video source with Index 1 on a device with serial S maps to the camera
            // whose SerialNumber is S and whose VideoSourceIndex is 1.
            var camera = this.cameraService.Cameras.FirstOrDefault(c => c.SerialNumber == device.SerialNumber && c.VideoSourceIndex == videoSource.Index);
            if (camera == null)
            {
                Log.Debug($"Unable to find camera with serial number {device.SerialNumber}.");
                return null;
            }

            return camera;
        }
    }
}
