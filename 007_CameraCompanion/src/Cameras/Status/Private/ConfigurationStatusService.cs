/*
 * Tracks configuration status for cameras and devices and publishes it through two subjects keyed
 * by camera id and serial number. Callers push new states through the NotifyStatus overloads. The
 * service also reacts to camera errors, to cameras being added to or removed from the session, and
 * to devices losing contact. Camera states are kept in statusCollection, which the query methods
 * read. A device-wide camera update is fanned out to every camera on the same device, so they
 * share one set of operations.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Devices.Status;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Common.ReactiveExtensions;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reactive.Linq;

namespace CameraCompanion.Cameras.Status.Private
{
    [SingleInstance]
    internal class ConfigurationStatusService : IConfigurationStatusService, IDisposable
    {
        private readonly IDistinctReplaySubject<DeviceConfigurationStatusNotification, SerialNumber> deviceStatusSubject =
            DistinctReplaySubjectFactory<DeviceConfigurationStatusNotification>.Create(n => n.SerialNumber);

        /// <summary>
        /// Keyed by CameraId; ClearKey is called on it with a camera's id when that camera is
        /// removed.
        /// </summary>
        private readonly IDistinctReplaySubject<CameraConfigurationStatusNotification, CameraId> cameraConfigurationStatusSubject =
            DistinctReplaySubjectFactory<CameraConfigurationStatusNotification>.Create(n => n.CameraId);

        /// <summary>
        /// Only NotifyStatus fills this; notifications published for newly added cameras go to the
        /// subject without being stored here.
        /// </summary>
        private readonly ConcurrentDictionary<CameraId, CameraConfigurationStatusNotification> statusCollection = new ConcurrentDictionary<CameraId, CameraConfigurationStatusNotification>();

        private readonly ConcurrentDictionary<SerialNumber, DeviceConfigurationStatusNotification> deviceStatusCollection = new ConcurrentDictionary<SerialNumber, DeviceConfigurationStatusNotification>();

        private readonly ICameraService cameraService;

        public ConfigurationStatusService(ICameraErrorService cameraErrorService, ICameraService cameraService, ISessionDeviceNotifier sessionDeviceNotifier, IDeviceStatusService deviceStatusService)
        {
            this.cameraService = cameraService;
            // HandleError ignores errors for cameras with no stored status.
            cameraErrorService.CameraError.Subscribe(this.HandleError);
            sessionDeviceNotifier.SessionDeviceChanged.WhereCameras().Subscribe(d => this.HandleCamerasChanged(d.Item1, d.Item2));
            // Only transitions to NoContact are handled.
            deviceStatusService.StatusChanged.Where(n => n.Status == DeviceStatus.NoContact).Subscribe(this.HandleDeviceStatusNoContact);
        }

        public IObservable<DeviceConfigurationStatusNotification> DeviceStatusChanged => this.deviceStatusSubject;

        public IObservable<CameraConfigurationStatusNotification> CameraConfigurationStatusChanged => this.cameraConfigurationStatusSubject;

        public void Dispose() 
        {
            this.deviceStatusSubject.Dispose();
            this.cameraConfigurationStatusSubject.Dispose();
        }

        public CameraConfigurationStatusNotification TryGetCurrentStatus(CameraId cameraId)
        {
            this.statusCollection.TryGetValue(cameraId, out var configurationStatusNotification);
            return configurationStatusNotification;
        }

        public bool TryGetCurrentStatus(SerialNumber serialNumber, out DeviceConfigurationStatusNotification notification)
        {
            notification = this.deviceStatusCollection.TryGetValue(serialNumber, out var configurationStatusNotification)
                ? configurationStatusNotification
                : null;

            return notification != null;
        }

        public bool IsConfigurable(CameraId cameraId)
        {
            // Cameras without a stored status count as not configurable.
            return this.TryGetStatus(cameraId)?.IsConfigurable ?? false;
        }

        public bool IsDeviceConfigurable(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));
            // All returns true for an empty sequence, so a device with no cameras reports
            // configurable.
            return cameraService.GetCamerasForDevice(serialNumber).All(camera => this.IsConfigurable(camera.Id));
        }

        public void NotifyStatus(DeviceConfigurationStatusNotification newConfigurationStatusNotification)
        {
            Log.Info("Notify: {0}", newConfigurationStatusNotification);

            // Stored before publishing, so subscribers that query back find the new value.
            this.deviceStatusCollection.AddOrUpdate(newConfigurationStatusNotification.SerialNumber, newConfigurationStatusNotification);
            this.deviceStatusSubject.OnNext(newConfigurationStatusNotification);
        }


        public bool IsDeviceConfigurable(CameraId cameraOnDevice)
        {
            return cameraService.GetCamerasForDevice(cameraOnDevice).All(camera => this.IsConfigurable(camera.Id));
        }

        public bool IsConfigurationComplete(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Requires every camera on the device to be complete; a camera with no stored status
            // counts as incomplete, while an empty camera list counts as complete.
            return cameraService.GetCamerasForDevice(serialNumber).All(camera => this.IsCameraConfigurationComplete(camera.Id));
        }

        public void NotifyStatus(CameraConfigurationStatusNotification statusNotification)
        {
            Parameter.RequiresNotNull(statusNotification, nameof(statusNotification));

            // Device-wide updates are fanned out to every camera on the device instead of being
            // stored for this camera alone.
            if (statusNotification.IsConfiguringDevice)
            {
                this.SetStatusAndNotifyDeviceObservers(statusNotification);
            }
            else
            {
                Log.Debug("Notifying new status {0}", statusNotification);
                // Stored before OnNext, so a subscriber calling IsConfigurable or
                // TryGetCurrentStatus sees this state.
                this.statusCollection[statusNotification.CameraId] = statusNotification;
                this.cameraConfigurationStatusSubject.OnNext(statusNotification);
            }
        }

        private bool IsCameraConfigurationComplete(CameraId cameraId)
        {
            return this.TryGetStatus(cameraId)?.IsComplete ?? false;
        }

        private void HandleCamerasChanged(SessionDeviceNotification notification, System.Collections.Immutable.IImmutableList<Camera> cameras)
        {
            switch (notification)
            {
                case SessionDeviceAddedNotification _:
                    this.HandleCamerasAdded(cameras);
                    break;
                case SessionDeviceRemovedNotification _:
                    this.HandleCamerasRemoved(cameras);
                    break;
            }
        }

        private void HandleCamerasAdded(System.Collections.Immutable.IImmutableList<Camera> cameras)
        {
            foreach (var camera in cameras)
            {
                // With no operations and no error, this notification is complete with status Ok.
                // Yet IsConfigurable(camera.Id) stays false until a status is stored through
                // NotifyStatus.
                this.cameraConfigurationStatusSubject.OnNext(new CameraConfigurationStatusNotification(camera.Id, Enumerable.Empty<OperationState>(), false));
            }
        }

        private void HandleCamerasRemoved(System.Collections.Immutable.IImmutableList<Camera> cameras)
        {
            foreach (var camera in cameras)
            {
                // Clears both the subject's entry and the stored status, so a removed camera
                // reports nothing.
                this.cameraConfigurationStatusSubject.ClearKey(camera.Id);
                if (this.statusCollection.TryRemove(camera.Id, out _))
                {
                    Log.Info("Camera {0} removed from configuration status service.", camera);
                }
            }
        }

        private void HandleError(ICameraError error)
        {
            if (this.statusCollection.TryGetValue(error.Camera.Id, out var statusNotification))
            {
                // Keeps the stored operations and device flag and adds the error, so IsComplete
                // becomes true and the status comes from the error. A device-wide flag routes it
                // through the fan-out.
                this.NotifyStatus(new CameraConfigurationStatusNotification(statusNotification.CameraId, statusNotification.ConfigurationOperations, statusNotification.IsConfiguringDevice, error));
            }
        }

        private void SetStatusAndNotifyDeviceObservers(CameraConfigurationStatusNotification newNotification)
        {
            // Each camera on the device, including the one that sent the notification, gets the
            // same operation list and IsConfiguringDevice set to true.
            foreach (var cameraId in cameraService.GetCamerasForDevice(newNotification.CameraId).Select(camera => camera.Id))
            {
                this.statusCollection.TryGetValue(cameraId, out var oldNotification);

                var error = GetError(cameraId, newNotification, oldNotification);

                var notification = new CameraConfigurationStatusNotification(cameraId, newNotification.ConfigurationOperations, true, error);

                Log.Info("Notifying new status {0}", notification);
                this.statusCollection[cameraId] = notification;
                this.cameraConfigurationStatusSubject.OnNext(notification);
            }
        }

        private static ICameraError GetError(CameraId deviceCamera, CameraConfigurationStatusNotification newNotification, CameraConfigurationStatusNotification oldNotification)
        {
            // The sending camera always takes the new error. Other cameras take it too when it is
            // null or IsDeviceReachable is not true; only an error with IsDeviceReachable true
            // leaves them with their previous error. Example: camera B sends an error with
            // IsDeviceReachable true, so camera A on the same device keeps its old error, which
            // may be null; if B's error were null, A's old error would be cleared.
            return deviceCamera == newNotification.CameraId || newNotification.Error?.IsDeviceReachable != true
                ? newNotification.Error
                : oldNotification?.Error;
        }

        private CameraConfigurationStatusNotification TryGetStatus(CameraId cameraId)
        {
            this.statusCollection.TryGetValue(cameraId, out var configurationStatus);
            return configurationStatus;
        }

        private void HandleDeviceStatusNoContact(DeviceStatusChangedNotification notification)
        {
            // Only cameras whose configuration is already complete are marked; ones still loading
            // are left alone. The replacement has no operations and a NoContactError, so it is
            // complete and its status comes from that error. IsConfiguringDevice false means it is
            // stored for that camera only.
            foreach (var camera in this.cameraService.GetCamerasForDevice(notification.SerialNumber).Where(c => this.IsCameraConfigurationComplete(c.Id)))
            {
                var newStatus = new CameraConfigurationStatusNotification(camera.Id, Enumerable.Empty<OperationState>(), false, new NoContactError(camera));
                this.NotifyStatus(newStatus);
            }
        }
    }
}
