/*
 * Represents storage on a network share disk: besides the shared disk snapshot, it keeps the share
 * address, the share details and an NVR serial number that may be empty.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage;
using Common;

namespace CameraCompanion.Devices.Storage
{
    internal class NetworkShareStorage: StorageBase
    {
        private readonly SerialNumber nvrSerialNumber;
        public NetworkShareStorage(string address, Disk disk, bool isDatabaseOk, NetworkShareInfo networkShareInfo, SerialNumber nvrSerialNumber) : base(disk, isDatabaseOk)
        {
            Parameter.RequiresNotNull(address);
            // Construction fails for any disk not flagged as a network share.
            Parameter.Requires(disk.IsNetworkShare);

            this.nvrSerialNumber = nvrSerialNumber;

            Address = address;
            NetworkShareInfo = networkShareInfo;
        }

        public string Address { get; }

        public NetworkShareInfo NetworkShareInfo { get; }

        /// <summary>
        /// The out value is assigned even when it is empty, so callers must check the return value
        /// before using it.
        /// </summary>
        public bool TryGetNvrSerialNumber(out SerialNumber serialNumber)
        {
            serialNumber = nvrSerialNumber;
            return !serialNumber.IsEmpty;
        }

        public override string ToString() => "NetworkShare: " + VapixDiskId;

    }
}
