/*
 * Wraps a network share as usable storage, with the share's UNC path as its presentation text.
 * Every instance gets the same fixed disk id. Equality and hashing therefore depend in effect only
 * on the wrapped share's name, address and share name.
 */
using System;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Devices.Storage.NetworkStorage
{
    public class NetworkShareStorageInformation : UsableStorageInformation, IEquatable<NetworkShareStorageInformation>
    {
        private const string NetworkShareId = "NetworkShare";

        public NetworkShareStorageInformation(NetworkShareInfo shareToInstall)
        {
            Parameter.RequiresNotNull(shareToInstall);

            ShareToInstall = shareToInstall;
            // All network shares share this constant disk id rather than one derived from their
            // address.
            DiskId = NetworkShareId;
        }

        public override string StoragePresentationText => ShareToInstall.Path;

        public NetworkShareInfo ShareToInstall { get; }

        public override string DiskId { get; }

        public static bool operator ==(NetworkShareStorageInformation first, NetworkShareStorageInformation second)
        {
            return Equals(first, second);
        }

        public static bool operator !=(NetworkShareStorageInformation first, NetworkShareStorageInformation second)
        {
            return !Equals(first, second);
        }

        public bool Equals(NetworkShareStorageInformation other)
        {
            if (other == null)
            {
                return false;
            }

            // Share comparison is delegated to NetworkShareInfo, so credentials are ignored here
            // as well.
            return DiskId.Equals(other.DiskId, StringComparison.Ordinal) &&
                   ShareToInstall.Equals(other.ShareToInstall);
        }

        public override int GetHashCode()
        {
            return DiskId.GetHashCode() ^ ShareToInstall.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NetworkShareStorageInformation);
        }
    }
}
