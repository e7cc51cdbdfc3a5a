/*
 * Read-only snapshot of a device's hardware traits: its serial number, firmware hardware id,
 * chipset architecture and four flags for local storage, network storage, disk and volume
 * capabilities. Each value is set once in the constructor and exposed through a getter only.
 */
using Telvonex.Firmware.FirmwareInfo;
using CameraCompanion.Devices.Chipset;
using Common;

namespace CameraCompanion.Devices
{
    public class DeviceAttributes
    {
        /// <summary>
        /// Arguments are stored exactly as given, with no checks, so a caller must pass a
        /// meaningful serial number and hardware id itself.
        /// </summary>
        public DeviceAttributes(SerialNumber serialNumber, 
            Telvonex.Firmware.FirmwareInfo.HardwareId hardwareId,
            Architecture chipsetArchitecture,
            bool hasLocalStorageSupport,
            bool hasNetworkStorageSupport,
            bool hasDiskCapabilities,
            bool hasVolumeCapabilities)
        {
            SerialNumber = serialNumber;
            HardwareId = hardwareId;
            HasLocalStorageSupport = hasLocalStorageSupport;
            HasNetworkStorageSupport = hasNetworkStorageSupport;
            ChipsetArchitecture = chipsetArchitecture;
            HasDiskCapabilities = hasDiskCapabilities;
            HasVolumeCapabilities = hasVolumeCapabilities;
        }

        public SerialNumber SerialNumber
        {
            get;
        }

        public Telvonex.Firmware.FirmwareInfo.HardwareId HardwareId
        {
            get;
        }

        public Architecture ChipsetArchitecture
        {
            get;
        }

        public bool HasLocalStorageSupport
        {
            get;
        }

        public bool HasNetworkStorageSupport
        {
            get;
        }

        public bool HasDiskCapabilities
        {
            get;
        }

        public bool HasVolumeCapabilities
        {
            get;
        }
    }
}
