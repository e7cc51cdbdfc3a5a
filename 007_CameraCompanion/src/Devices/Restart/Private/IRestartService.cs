/*
 * Restarts the device identified by a serial number, without a cancellation token.
 */
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Restart.Private
{
    internal interface IRestartService
    {
        Task RestartAsync(SerialNumber serialNumber);
    }
}
