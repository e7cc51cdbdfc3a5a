namespace CameraCompanion.SetupWizard.Discovery.SerialFilter
{
    /// <summary>
    /// Check if device discovery is filtered.
    /// </summary>
    public interface ICheckFilteringService
    {
        /// <summary>
        /// Check if the device discovery is using a serial number filter.
        /// Used for disabling features when filtering in giveaway build.
        /// </summary>
        /// <returns>True if in serial number filter, otherwise false.</returns>
        bool IsUsingSerialNumberFilter();
    }
}
