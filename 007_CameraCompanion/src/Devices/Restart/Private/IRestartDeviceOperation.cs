using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Configuration.Operations;

namespace CameraCompanion.Devices.Restart.Private
{
    /// <summary>
    /// Implemented by RestartDeviceOperation.
    /// </summary>
    internal interface IRestartDeviceOperation : IDeviceOperation
    {
    }
}
