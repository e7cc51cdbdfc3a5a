/*
 * Answers asynchronously whether a given device has I/O support.
 */
using System.Threading.Tasks;

namespace CameraCompanion.Devices.IOPorts
{
    public interface IIOSupportService
    {
        Task<bool> HasIOSupportAsync(Device device);
    }
}
