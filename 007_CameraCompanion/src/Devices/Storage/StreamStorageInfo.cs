/*
 * Describes storage provided by an NVR that the camera streams to. It holds the NVR's identity,
 * IPv6 info, credentials and an optional retention time, and derives the disk id the camera should
 * use. All values are validated and then fixed at construction.
 */
using System.Net;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using Common;

namespace CameraCompanion.Devices.Storage
{
    public class StreamStorageInfo : UsableStorageInformation, IStorageInformationWithNvrDevice
    {
        internal StreamStorageInfo(SerialNumber nvrDevice, string name, Ipv6Info nvrIpv6Info, bool shouldBeUpdated, SerialNumber deviceInstalledOnThisNvrSerialNumber, NetworkCredential credential, bool supportsDiskCgi, int? retentionTimeInDays)
        {
            Parameter.RequiresNotNull(nvrIpv6Info);
            Parameter.RequiresNotNullOrWhiteSpace(deviceInstalledOnThisNvrSerialNumber);
            Parameter.RequiresNotNull(credential);
            // A missing retention passes because the default of 1 is checked instead; a value that
            // is set must be at least 1, so 0 or -5 is rejected.
            Parameter.Requires(retentionTimeInDays.GetValueOrDefault(1) > 0, "Retention time must either not be set or be higher than 0.");

            NvrSerialNumber = nvrDevice;
            Name = name;
            NvrIpv6Info = nvrIpv6Info;
            ShouldBeUpdated = shouldBeUpdated;
            DeviceInstalledOnThisNvrSerialNumber = deviceInstalledOnThisNvrSerialNumber;
            Credential = credential;
            RetentionTimeInDays = retentionTimeInDays;
            // With disk CGI support the fixed id HDD_DISK is used; otherwise the id is "storage_"
            // followed by the string form of the installed device's serial number.
            DiskId = supportsDiskCgi ? "HDD_DISK" : "storage_" + DeviceInstalledOnThisNvrSerialNumber;
        }

        public SerialNumber NvrSerialNumber { get; }
        public string Name { get; }
        public Ipv6Info NvrIpv6Info { get; }
        public bool ShouldBeUpdated { get; }
        public SerialNumber DeviceInstalledOnThisNvrSerialNumber { get; }
        public NetworkCredential Credential { get; }
        public override string DiskId { get; }
        
        /// <summary>
        /// The NVR name doubles as the text shown to users.
        /// </summary>
        public override string StoragePresentationText => Name;
        
        public int? RetentionTimeInDays { get; }
    }
}
