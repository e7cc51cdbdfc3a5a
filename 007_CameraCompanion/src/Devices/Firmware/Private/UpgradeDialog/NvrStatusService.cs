/*
 * Reports whether the device with the given serial number, and the cameras connected to it, are
 * free of a Loading configuration state. RegisterStatusChangedAsync must run first and only once.
 * It loads the camera list and subscribes to status changes for each camera and for the device,
 * then returns a subject. Every matching change recomputes readiness and pushes a
 * FirmwareStatusNotification to that subject. The latest status of each camera is cached in a
 * concurrent dictionary, which both event handlers and the polling method update.
 */
namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Cameras;
    using Cameras.Status;
    using global::Common;
    using Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;

    internal class NvrStatusService : INvrStatusService, IDisposable
    {
        private readonly SerialNumber serialNumber;
        private readonly INvrRelatedDevicesCacheService nvrRelatedDevicesService;
        private readonly ICameraService cameraService;
        private readonly IConfigurationStatusService configurationStatusService;
        /// <summary>
        /// Latest known status per camera, fed both by change events and by the polls in
        /// IsDeviceAndConnectedCamerasReady.
        /// </summary>
        private readonly ConcurrentDictionary<CameraId, CameraConfigurationStatusNotification> configurationStatus = new ConcurrentDictionary<CameraId, CameraConfigurationStatusNotification>();
        private readonly object syncObservable = new object();
        private readonly object syncRegistration = new object();
        private IDisposable? nvrStatusSubscription;
        private IReadOnlyList<IDisposable>? deviceConfigurationStatusSubcriptions = new List<IDisposable>();
        private IReadOnlyList<Camera>? connectedCameras;
        private Subject<FirmwareStatusNotification>? observable;
        private bool registered;

        public NvrStatusService(SerialNumber serialNumber, INvrRelatedDevicesCacheService nvrRelatedDevicesService, ICameraService cameraService, IConfigurationStatusService configurationStatusService)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            this.serialNumber = serialNumber;
            this.nvrRelatedDevicesService = nvrRelatedDevicesService;
            this.cameraService = cameraService;
            this.configurationStatusService = configurationStatusService;
        }

        public async Task<IObservable<FirmwareStatusNotification>> RegisterStatusChangedAsync()
        {
            // The flag is tested and set under a lock, so only one of two racing callers passes
            // the check.
            lock (syncRegistration)
            {
                Parameter.Requires(!registered, "Only supports registration once.");
                registered = true;
            }

            // IsDeviceAndConnectedCamerasReady dereferences this list, so it must not run before
            // registration reaches this point. Cameras connected later are not added.
            connectedCameras = await GetConnectedCamerasAsync();

            deviceConfigurationStatusSubcriptions = connectedCameras.Select(camera => configurationStatusService.CameraConfigurationStatusChanged
                                                                                      .Where(n => n.CameraId == camera.Id)
                                                                                      .Subscribe(ConfigurationStatusChangedHandler)).ToList();

            nvrStatusSubscription = configurationStatusService.DeviceStatusChanged
                                                              .Where(n => n.SerialNumber == serialNumber)
                                                              .Subscribe(_ => UpdateState());
            // The subject is created last, so changes that arrive during registration find
            // observable null and are dropped. Because a Subject does not replay, subscribers see
            // only later notifications.
            lock (syncObservable)
            {
                observable = new Subject<FirmwareStatusNotification>();
                return observable;
            }
        }

        public FirmwareStatusNotification IsDeviceAndConnectedCamerasReady()
        {
            // A device in Loading state decides the result on its own, and the cameras are not
            // polled. A device with no known status falls through to the camera check.
            if (configurationStatusService.TryGetCurrentStatus(serialNumber, out var deviceStatus) &&
                deviceStatus.Status == Configuration.ConfigurationTasks.ConfigurationStatus.Loading)
            {
                return new FirmwareStatusNotification(false);
            }

            // Refreshes the cache with each camera's current status. A camera with no current
            // status keeps whatever entry it already had.
            foreach (var camera in connectedCameras!)
            {
                var status = configurationStatusService.TryGetCurrentStatus(camera.Id);
                if (status is { })
                {
                    configurationStatus.AddOrUpdate(status.CameraId, status);
                }
            }

            // Example: with two cameras, one cached as Loading, the result is false. With no
            // cameras at all, All returns true.
            return new FirmwareStatusNotification(connectedCameras!.All(IsNotLoadingOrInMaintenance));
        }

        public void Dispose()
        {
            // Before registration this is the initial empty list, so calling Dispose early skips
            // the loop.
            foreach (var subscription in deviceConfigurationStatusSubcriptions!)
            {
                subscription?.Dispose();
            }

            lock (syncObservable)
            {
                // OnCompleted comes before Dispose so that subscribers get completion. Clearing
                // the field makes later UpdateState calls do nothing. The lock keeps this from
                // overlapping an OnNext.
                observable?.OnCompleted();
                observable?.Dispose();
                observable = null;
            }
            nvrStatusSubscription?.Dispose();
        }

        private async Task<IReadOnlyList<Camera>> GetConnectedCamerasAsync()
        {
            var nvrRelated = await nvrRelatedDevicesService.GetAffectedDevicesAsync(serialNumber);
            // Each related device expands to its cameras. A null result from the cache service
            // becomes an empty list.
            return (nvrRelated?.SelectMany(cameraService.GetCamerasForDevice).ToList() ?? new List<Camera>()).AsReadOnly();
        }

        private void ConfigurationStatusChangedHandler(CameraConfigurationStatusNotification notification)
        {
            configurationStatus.AddOrUpdate(notification.CameraId, notification);
            UpdateState();
        }

        private void UpdateState()
        {
            // The lock serializes OnNext calls coming from the per-camera and device streams, as
            // Rx requires for a Subject.
            lock (syncObservable)
            {
                observable?.OnNext(IsDeviceAndConnectedCamerasReady());
            }
        }

        private bool IsNotLoadingOrInMaintenance(Camera camera)
        {
            // Only a cached Loading status counts as not ready. A camera without a cached status
            // is logged and treated as ready.
            if (configurationStatus.TryGetValue(camera.Id, out var s))
            {
                return s.Status != Configuration.ConfigurationTasks.ConfigurationStatus.Loading;
            }
            Log.Info($"No configuration status found for {camera}.");
            return true;
        }
    }
}
