/*
 * Holds the cameras of every device in the session as one immutable list. It builds the list from
 * filtered session-device notifications. Add and update notifications replace a device's cameras,
 * and remove notifications drop them. All queries read that list through the locked Cameras getter
 * and filter it by serial number or camera id. Device objects are created fresh on each query.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using CameraCompanion.Devices;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Cameras.Private
{
    /// <summary>
    /// Keeps the cameras of each camera or door station device while it is in the session: a
    /// device's cameras are set when it is added or updated and dropped when it is removed.
    /// </summary>
    [SingleInstance]
    internal sealed class CameraService : ICameraService, IDisposable
    {
        /// <summary>
        /// Guards reads and swaps of the cameras field between the notification thread and callers.
        /// </summary>
        private readonly object locker = new object();

        /// <summary>
        /// Ended in Dispose; after that the list stays as it was.
        /// </summary>
        private readonly IDisposable sessionDeviceSubscription;

        /// <summary>
        /// Never mutated in place; each change swaps in a new list, so a list a caller already
        /// holds does not change.
        /// </summary>
        private IImmutableList<Camera> cameras = ImmutableList<Camera>.Empty;

        public CameraService(ISessionDeviceNotifier sessionDeviceNotifier)
        {
            // Only notifications that pass WhereCameras reach the handler, paired with that
            // device's cameras.
            this.sessionDeviceSubscription = sessionDeviceNotifier.SessionDeviceChanged
                .WhereCameras()
                .Subscribe(n => this.HandleSessionDeviceNotification(n.SessionDeviceNotification, n.Cameras));
        }

        /// <summary>
        /// Returns the current list as it stands; a method that reads it twice, such as
        /// GetCamerasForDevice(CameraId), can see two different lists if an update lands between
        /// the reads.
        /// </summary>
        public IImmutableList<Camera> Cameras
        {
            get
            {
                lock (this.locker)
                {
                    return this.cameras;
                }
            }
        }

        /// <summary>
        /// One Device per distinct serial number. For example, cameras on A index 0, A index 1 and
        /// B index 0 give devices A and B.
        /// </summary>
        public IImmutableList<Device> UniqueCameraDevices =>
            this.Cameras.Select(camera => camera.SerialNumber).Distinct().Select(serialNumber => new Device(serialNumber)).ToImmutableList();

        /// <summary>
        /// Returns null when no camera has that id.
        /// </summary>
        public Camera TryGetCamera(CameraId cameraId) => this.Cameras.FirstOrDefault(camera => camera.Id == cameraId);

        public bool TryGetCamera(CameraId cameraId, out Camera camera)
        {
            camera = this.TryGetCamera(cameraId);
            return camera != null;
        }

        public Device TryGetDevice(SerialNumber serialNumber) => this.TryGetDevice(serialNumber, out var device) ? device : null;

        public bool TryGetDevice(SerialNumber serialNumber, out Device device)
        {
            // A device counts as known only while at least one of its cameras is in the list.
            device = this.Cameras.Any(camera => camera.SerialNumber == serialNumber) ? new Device(serialNumber) : null;
            return device != null;
        }

        public bool TryGetDevice(CameraId cameraId, out Device device)
        {
            // Finds the camera first, then wraps its serial number, so an unknown id gives null
            // and false.
            device = this.TryGetCamera(cameraId, out var camera) ? new Device(camera.SerialNumber) : null;
            return device != null;
        }

        public IImmutableList<Camera> GetCamerasForDevice(SerialNumber serialNumber) =>
            this.Cameras.Where(camera => camera.SerialNumber == serialNumber).ToImmutableList();

        public IImmutableList<Camera> GetCamerasForDevice(Device device) => this.GetCamerasForDevice(device.SerialNumber);

        /// <summary>
        /// All cameras of the device the given camera belongs to; empty for an unknown camera.
        /// </summary>
        public IImmutableList<Camera> GetCamerasForDevice(CameraId cameraId) =>
            this.TryGetCamera(cameraId, out var camera) ? this.GetCamerasForDevice(camera.SerialNumber) : ImmutableList<Camera>.Empty;

        /// <summary>
        /// True only for more than one camera; an unknown serial number has zero cameras and gives
        /// false.
        /// </summary>
        public bool IsMultiportDevice(SerialNumber serialNumber) => this.GetCamerasForDevice(serialNumber).Count > 1;

        public void Dispose() => this.sessionDeviceSubscription.Dispose();

        /// <summary>
        /// Runs under the lock, so readers see the list either before or after a change, never
        /// halfway.
        /// </summary>
        private void HandleSessionDeviceNotification(SessionDeviceNotification notification, IImmutableList<Camera> deviceCameras)
        {
            lock (this.locker)
            {
                switch (notification)
                {
                    case SessionDeviceAddedNotification _:
                    case SessionDeviceUpdatedNotification _:
                        // Removing before adding means a repeated add or an update replaces the
                        // device's cameras, with no duplicates. For example, an update that brings
                        // index 0 only drops an earlier index 1.
                        this.cameras = this.cameras.RemoveAll(camera => camera.SerialNumber == notification.SerialNumber).AddRange(deviceCameras);
                        break;
                    case SessionDeviceRemovedNotification _:
                        // Other notification types match no case and leave the list unchanged.
                        this.cameras = this.cameras.RemoveAll(camera => camera.SerialNumber == notification.SerialNumber);
                        break;
                }
            }
        }
    }
}
