using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Restart.Private
{
    /// <summary>
    /// Implemented by RestartDeviceOperation.
    /// </summary>
    internal interface IRestartDeviceOperation
    {
        Task RunAsync(Device device, CancellationToken ct);
    }
}
