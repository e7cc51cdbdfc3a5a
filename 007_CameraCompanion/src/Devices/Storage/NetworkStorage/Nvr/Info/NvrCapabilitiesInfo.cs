/*
 * Immutable holder for an NVR's device limit, storage capacity in megabytes and disk CGI support
 * flag; the constructor stores the values as given, with no range checks.
 */
namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info
{
    using Telvonex.Core.Contracts;

    public class NvrCapabilitiesInfo
    {
        public NvrCapabilitiesInfo(int maxDevices, int storageCapacityInMB, bool supportsDiskCgi)
        {
            MaxDevices = maxDevices;
            StorageCapacityInMB = storageCapacityInMB;
            SupportsDiskCgi = supportsDiskCgi;
        }

        public int MaxDevices { get; }

        public int StorageCapacityInMB { get; }

        public bool SupportsDiskCgi { get; }
    }
}
