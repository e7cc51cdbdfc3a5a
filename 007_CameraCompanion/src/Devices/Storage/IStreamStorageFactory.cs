/*
 * Builds StreamStorageInfo from a selectable NVR. The nullable context marks IPv6 info, NVR name
 * and camera serial as optional, and retention days default to null.
 */
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;

namespace CameraCompanion.Devices.Storage
{
#nullable enable
    public interface IStreamStorageFactory
    {
        StreamStorageInfo Create(SelectableNvr wizardNvr, Ipv6Info? ipv6Info, string? nvrName, string? cameraSerialNumber, int? retentionTimeInDays = null);
    }
#nullable disable
}
