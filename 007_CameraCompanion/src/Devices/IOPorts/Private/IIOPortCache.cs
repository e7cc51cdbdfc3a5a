/*
 * Returns, asynchronously, the read-only list of I/O ports for a device serial number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.IOPorts.Private
{
    internal interface IIOPortCache
    {
        Task<IReadOnlyList<IOPort>> GetIOPortsAsync(SerialNumber serialNumber);
    }
}
