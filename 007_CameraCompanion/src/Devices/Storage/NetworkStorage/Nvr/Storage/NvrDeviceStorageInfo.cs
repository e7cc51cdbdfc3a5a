/*
 * Describes a camera's storage on a network video recorder. There are two ways to build it. One
 * takes a SelectableNvr and derives the recorder serial number, the camera's device entry, the
 * capacity and the device limit from it. The other takes those values directly and leaves
 * SelectedNvr null. Equality compares the recorder serial number alone, so two instances for
 * different cameras on the same recorder compare equal.
 */
using Telvonex.Core.Contracts;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage
{
    public class NvrDeviceStorageInfo : UsableStorageInformation, System.IEquatable<NvrDeviceStorageInfo>, IStorageInformationWithNvrDevice
    { 
        public NvrDeviceStorageInfo(SelectableNvr selectedNvr, string name, SerialNumber deviceSerialNumber)
        {
            Parameter.RequiresNotNull(selectedNvr, nameof(selectedNvr));
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            SelectedNvr = selectedNvr;
            Name = name;
            NvrSerialNumber = selectedNvr.NvrDevice.SerialNumber;
            // This lookup result decides IsDeviceInstalledOnNvr, which is true only when the
            // recorder returned an entry for this camera serial.
            NvrStorageDevice = selectedNvr.GetDeviceOnNvr((string)deviceSerialNumber);
            TotalCapacityInMB = selectedNvr.NvrCapabilitiesInfo.StorageCapacityInMB;
            MaxDevices = selectedNvr.NvrCapabilitiesInfo.MaxDevices;
        }
        /// <summary>
        /// SelectedNvr stays null on this path, and nvrListedStorageDevice is not checked, so a
        /// null here makes IsDeviceInstalledOnNvr false.
        /// </summary>
        public NvrDeviceStorageInfo(SerialNumber nvrSerialNumber, string name, NvrListedStorageDevice nvrListedStorageDevice, int totalCapacityInMB, int maxDevices)
        {
            Parameter.RequiresNotNullOrWhiteSpace((string)nvrSerialNumber, nameof(nvrSerialNumber));
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));

            NvrSerialNumber = nvrSerialNumber;
            Name = name;
            NvrStorageDevice = nvrListedStorageDevice;
            TotalCapacityInMB = totalCapacityInMB;
            MaxDevices = maxDevices;
        }

        public SelectableNvr SelectedNvr { get; }
        public SerialNumber NvrSerialNumber { get; }
        public override string DiskId => "NetworkShare";
        public string Name { get; }
        public override string StoragePresentationText => Name;
        public NvrListedStorageDevice NvrStorageDevice { get; }
        public int TotalCapacityInMB { get; }
        public int MaxDevices { get; }
        public bool IsDeviceInstalledOnNvr => NvrStorageDevice != null;

        /// <summary>
        /// Both operators go through the static object.Equals, which handles a null on either side
        /// before it calls the virtual Equals below.
        /// </summary>
        public static bool operator ==(NvrDeviceStorageInfo first, NvrDeviceStorageInfo second) => Equals(first, second);
        public static bool operator !=(NvrDeviceStorageInfo first, NvrDeviceStorageInfo second) => !Equals(first, second);
        public bool Equals(NvrDeviceStorageInfo other) => other != null && NvrSerialNumber == other.NvrSerialNumber;
        /// <summary>
        /// The hash comes from the constant DiskId, so every instance shares one hash code, which
        /// still agrees with equality by serial number.
        /// </summary>
        public override int GetHashCode() => DiskId.GetHashCode();
        public override bool Equals(object obj) => Equals(obj as NvrDeviceStorageInfo);
    }
}
