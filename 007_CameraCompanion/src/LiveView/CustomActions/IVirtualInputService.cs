using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.IOPorts;

namespace CameraCompanion.LiveView.CustomActions
{
    internal interface IVirtualInputService
    {
        Task ChangeVirtualPortStateAsync(Device device, uint virtualPort, PortState desiredState, CancellationToken ct);
    }
}
