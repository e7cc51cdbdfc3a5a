/*
 * Contract for asking whether a device supports IO ports.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Devices.IOPorts.Private
{
    internal interface IIOSupportService
    {
        Task<bool> HasIOSupportAsync(Device device);
    }
}
