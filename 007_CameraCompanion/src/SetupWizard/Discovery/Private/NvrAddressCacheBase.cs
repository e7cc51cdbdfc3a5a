/*
 * Shared logic for the two address caches, which map one address of a device to its other address,
 * with the key carried in the SerialNumber type and a string value. Subclasses choose which
 * address of a DiscoveredDevice is the key and which is the value. The base checks inputs and
 * writes through CacheBase.
 */
namespace CameraCompanion.SetupWizard.Discovery.Private
{
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    using global::Common;

    using CameraCompanion.Configuration.Caching;

    internal abstract class NvrAddressCacheBase : CacheBase<SerialNumber, string>, INvrAddressCacheBase
    {
        protected abstract string GetKey(DiscoveredDevice device);

        protected abstract string GetValue(DiscoveredDevice device);

        public void UpdateCache(SerialNumber key, string value)
        {
            value.RequiresNotNullOrWhiteSpace();
            ((string)key).RequiresNotNullOrWhiteSpace();

            // Any existing entry for the key is invalidated before the new value is stored.
            this.InvalidateCachedValue(key);
            this.UpdateCachedValue(key, value);
        }

        public void UpdateCache(DiscoveredDevice device)
        {
            device.RequiresNotNull();
            device.Ipv4Address.RequiresNotNullOrWhiteSpace();

            // Only devices that report an IPv6 address are cached, because each cache needs both
            // addresses; a device with only IPv4 is skipped.
            if (!string.IsNullOrEmpty(device.Ipv6Address))
            {
                this.UpdateCache((SerialNumber)this.GetKey(device), this.GetValue(device));
            }
        }

        public void RemoveCachedValue(SerialNumber key)
        {
            ((string)key).RequiresNotNullOrWhiteSpace();

            base.RemoveCachedValue(key);
        }

        protected Task<string> GetAddressAsync(SerialNumber key)
        {
            ((string)key).RequiresNotNullOrWhiteSpace();
            
            return this.GetCachedValueAsync(key);
        }

        /// <summary>
        /// An empty string is the default value given to CacheBase for any key.
        /// </summary>
        protected override string GetDefaultValue(SerialNumber serialNumber)
        {
            return string.Empty;
        }
    }
}
