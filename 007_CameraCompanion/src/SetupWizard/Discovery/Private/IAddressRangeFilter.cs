namespace CameraCompanion.SetupWizard.Discovery.Private
{
    /// <summary>
    /// Filters discovered devices by address.
    /// </summary>
    internal interface IAddressRangeFilter
    {
        /// <summary>
        /// Checks whether an address is allowed.
        /// </summary>
        /// <param name="address">The address to check.</param>
        /// <returns>True if the address is allowed, otherwise false.</returns>
        bool IsAllowed(string address);
    }
}
