/*
 * Sets one of a device's virtual input ports to a requested state. The port is given by its
 * unsigned number, and the call can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.IOPorts;

namespace CameraCompanion.LiveView.CustomActions.Private
{
    /// <summary>
    /// Implemented by VirtualInputService.
    /// </summary>
    internal interface IVirtualInputService
    {
        Task ChangeVirtualPortStateAsync(Device device, uint virtualPort, PortState desiredState, CancellationToken ct);
    }
}
