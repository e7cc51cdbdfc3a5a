/*
 * Given an NVR serial number, returns the affected devices, and separately the directly connected
 * devices using a given port number.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices
{
    public interface INvrRelatedDevicesCacheService
    {
        Task<IImmutableList<Device>> GetAffectedDevicesAsync(SerialNumber nvrSerialNumber);

        Task<IImmutableList<DirectlyConnectedDevice>> GetDevicesUsingPortAsync(SerialNumber nvrSerialNumber, uint portNumber);
    }
}
