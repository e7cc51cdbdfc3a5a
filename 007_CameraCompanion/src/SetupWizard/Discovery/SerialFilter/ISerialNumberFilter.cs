using Common;

namespace CameraCompanion.SetupWizard.Discovery.SerialFilter
{
    /// <summary>
    /// Filter by serial number for device discovery.
    /// </summary>
    internal interface ISerialNumberFilter
    {
        /// <summary>
        /// Check if an assigned serial number is filtered.
        /// </summary>
        /// <param name="serialNumber">The serial number to check.</param>
        /// <returns>Boolean if filtered.</returns>
        bool IsFiltered(SerialNumber serialNumber);
    }
}
