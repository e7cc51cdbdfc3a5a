/*
 * Immutable message telling, for one device serial number, whether that device is in maintenance;
 * both values are fixed at construction.
 */
namespace CameraCompanion.Devices.Status
{
    using global::Common;

    public class MaintenanceStatusChangedNotification
    {
        public MaintenanceStatusChangedNotification(SerialNumber serialNumber, bool isInMaintenance)
        {
            SerialNumber = serialNumber;
            IsInMaintenance = isInMaintenance;
        }

        public SerialNumber SerialNumber { get; }
        public bool IsInMaintenance { get; }
    }
}
