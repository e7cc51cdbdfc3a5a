using NorraRia.Devices;

namespace CameraCompanion.NorraRia.Devices
{
    /// <summary> Class containing methods used to parse Maintenance Status strings to enums.</summary>
    public static class MaintenanceStatusParser
    {
        /// <summary>
        /// Method for parsing maintenance status strings to enums.
        /// </summary>
        /// <param name="deviceMaintenance">Maintenance status data.</param>
        /// <returns> The corresponding mintenance status enum.</returns>
        public static MaintenanceOperationStatus Parse(MaintenanceDto deviceMaintenance)
        {
            if (deviceMaintenance == null)
            {
                return MaintenanceOperationStatus.None;
            }

            // Operation names match exactly and case-sensitively; any other value, including null,
            // maps to Unknown, while a missing DTO maps to None.
            return deviceMaintenance.Operation switch
            {
                "firmware-install" => MaintenanceOperationStatus.FirmwareInstall,
                "block-firmware-install" => MaintenanceOperationStatus.BlockedFirmwareInstall,
                _ => MaintenanceOperationStatus.Unknown
            };
        }
    }
}
