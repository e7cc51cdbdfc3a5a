using Common;

namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// Address caches keyed by NVR serial number; entries can be added from a discovered device or
    /// set directly as a string value.
    /// </summary>
    public interface INvrAddressCacheBase
    {
        /// <summary>
        /// Update cache with NVR <paramref name="device"/>.
        /// </summary>
        /// <param name="device">NVR <see cref="DiscoveredDevice"/> to add or update in caches.</param>
        void UpdateCache(DiscoveredDevice device);

        /// <summary>
        /// Update cache with generic key-value pairs for addresses.
        /// </summary>
        /// <param name="key"><see cref="SerialNumber"/> for the NVR device.</param>
        /// <param name="value">Value for the <paramref name="key"/>.</param>
        void UpdateCache(SerialNumber key, string value);

        /// <summary>
        /// Remove cached NVR address.
        /// </summary>
        /// <param name="key"><see cref="SerialNumber"/> of device on cache to remove.</param>
        void RemoveCachedValue(SerialNumber key);
    }
}
