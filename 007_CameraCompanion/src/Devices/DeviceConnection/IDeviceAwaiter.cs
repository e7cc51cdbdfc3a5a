/*
 * Three async waits, each ending with a ConnectionStatus: until a device is connectable, or until
 * a device or agent resource connects within a timeout.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    internal interface IDeviceAwaiter
    {
        /// <summary>
        /// This wait has no timeout parameter, and runInitialConnectionCheck defaults to false.
        /// </summary>
        Task<ConnectionStatus> WaitForDeviceConnectableAsync(SerialNumber serialNumber, CancellationToken ct, bool runInitialConnectionCheck = false);

        Task<ConnectionStatus> WaitForDeviceResourceConnectedAsync(SerialNumber serialNumber, TimeSpan timeout, CancellationToken ct);

        Task<ConnectionStatus> WaitForAgentResourceConnectedAsync(string agentId, TimeSpan timeout, CancellationToken ct);
    }
}
