/*
 * Immutable message carrying one flag, IsInMaintenance, set at construction.
 */
namespace CameraCompanion.Devices.Status;

public class AnyDeviceInMaintenanceNotification
{
    public AnyDeviceInMaintenanceNotification(bool isInMaintenance)
    {
        IsInMaintenance = isInMaintenance;
    }

    public bool IsInMaintenance { get; }
}
