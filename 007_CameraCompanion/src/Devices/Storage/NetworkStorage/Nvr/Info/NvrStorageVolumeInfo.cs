/*
 * Immutable value describing one NVR storage volume by storage id, MAC address and maximum age,
 * with equality over those three fields. Equals and GetHashCode agree, so instances work as
 * dictionary or set keys.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info
{
    using System;
    using Telvonex.Core.Contracts;

    public class NvrStorageVolumeInfo : IEquatable<NvrStorageVolumeInfo>
    {
        public NvrStorageVolumeInfo(string storageId, string macAddress, int maxAge)
        {
            storageId.RequiresNotNullOrWhiteSpace();
            macAddress.RequiresNotNullOrWhiteSpace();
            // Zero is accepted as a maximum age; only a negative value fails the precondition.
            Parameter.Requires(maxAge >= 0);
            
            StorageId = storageId;
            MacAddress = macAddress;
            MaxAge = maxAge;
        }

        public string StorageId { get; }
        public string MacAddress { get; }
        public int MaxAge { get; }

        public bool Equals(NvrStorageVolumeInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Comparison is ordinal, so ids that differ only in letter case count as different
            // volumes.
            return string.Equals(StorageId, other.StorageId, StringComparison.Ordinal)
                   && string.Equals(MacAddress, other.MacAddress, StringComparison.Ordinal)
                   && MaxAge == other.MaxAge;
        }

        public override bool Equals(object obj)
        {
	        if (obj == null)
	        {
		        return false;
	        }
	        if (ReferenceEquals(this, obj))
	        {
		        return true;
	        }
	        if (obj.GetType() != GetType())
	        {
		        return false;
	        }
	        return Equals((NvrStorageVolumeInfo)obj);
        }

        public override int GetHashCode()
        {
	        unchecked {
		        // Each field is multiplied by 397 and XORed in so all three contribute; unchecked
		        // lets the product wrap on overflow instead of throwing.
		        return (((StorageId != null ? StorageId.GetHashCode() : 0) * 397) ^ (MacAddress != null ? MacAddress.GetHashCode() : 0)) * 397 ^ MaxAge;
	        }
        }
    }
}
