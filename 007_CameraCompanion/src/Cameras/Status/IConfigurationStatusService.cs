using Common;
using System;

namespace CameraCompanion.Cameras.Status
{
    /// <summary>
    /// Tracks configuration status per camera and per device; the configurable queries decide
    /// whether configuration may run, and callers should check them first.
    /// </summary>
    public interface IConfigurationStatusService
    {
        /// <summary>
        /// Observable notifying if the configuration status has changed and it cannot be completed
        /// </summary>
        IObservable<DeviceConfigurationStatusNotification> DeviceStatusChanged { get; }

        /// <summary>
        /// Observable notifying if the configuration status has changed.
        /// </summary>
        IObservable<CameraConfigurationStatusNotification> CameraConfigurationStatusChanged { get; }

        /// <summary>
        /// Gets the current device configuration status for the provided camera.
        /// </summary>
        /// <param name="cameraId">Camera on the device.</param>
        /// <returns>Returns devices configuration status if defined otherwise null.</returns>
        CameraConfigurationStatusNotification TryGetCurrentStatus(CameraId cameraId);

        /// <summary>
        /// Gets the devices configuration status, if applicable.
        /// </summary>
        /// <param name="serialNumber">Devices serial number.</param>
        /// <param name="notification">output parameter with the status notification - default value if result is false.</param>
        /// <returns>True if there is a status for the device - otherwise false.</returns>
        bool TryGetCurrentStatus(SerialNumber serialNumber, out DeviceConfigurationStatusNotification notification);

        /// <summary>
        /// Returns true if the device configuration service can configure the camera. 
        /// No configuration status will return true.
        /// Only unknown configuration status will cause us to not try to configure anything.
        /// </summary>
        /// <param name="cameraId">Camera id.</param>
        bool IsConfigurable(CameraId cameraId);

        /// <summary>
        /// Notifies that a configuration status has been updated.
        /// </summary>
        /// <param name="newStatusNotification">Configuration status update.</param>
        void NotifyStatus(CameraConfigurationStatusNotification newStatusNotification);

        /// <summary>
        /// Notifies that a device configuration status has been updated.
        /// </summary>
        /// <param name="newConfigurationStatusNotification">Configuration status update.</param>
        void NotifyStatus(DeviceConfigurationStatusNotification newConfigurationStatusNotification);

        /// <summary>
        /// Checks if the device is configurable or not. Device is configurable for e.g. 
        /// Device not found, incompatible and Wrong device type.
        /// Device is not configurable if there is no status or the status is connecting, unknown, or reboot required.
        /// </summary>
        /// <param name="serialNumber">Serial number of the device.</param>
        /// <returns>True if device is configurable.</returns>
        bool IsDeviceConfigurable(SerialNumber serialNumber);

        /// <summary>
        /// Checks if the device is configurable or not. Device is configurable for e.g. 
        /// Device not found, incompatible and Wrong device type.
        /// Device is not configurable if there is no status or the status is connecting, unknown, or reboot required.
        /// </summary>
        /// <param name="cameraOnDevice">Camera uid of a camera on the device.</param>
        /// <returns>True if device is configurable.</returns>
        bool IsDeviceConfigurable(CameraId cameraOnDevice);

        /// <summary>
        /// Query if device configuration has been completed by checking if there is an 
        /// "CompletedWithWarnings" or "Completed" device configuration status.
        /// </summary>
        /// <param name="serialNumber">Serial number of device.</param>
        bool IsConfigurationComplete(SerialNumber serialNumber);
    }
}
