/*
 * Turns status-change event streams into awaitable tasks that complete once a device or agent
 * reaches the wanted state. Each method subscribes to a stream and filters it for one identifier
 * and target status. It takes the first match and races it against a deadline. A match yields Ok
 * and the deadline yields NoContact; in the two resource methods, cancellation yields Unknown. The
 * optional check in WaitForDeviceConnectableAsync is the only place where the current status is
 * read instead of waited for.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using Common;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
    [SingleInstance]
    internal class DeviceAwaiter : IDeviceAwaiter
    {
        private readonly IConnectionStatusService connectionStatusService;
        private readonly INetworkStatusEventNotifier networkStatusEventNotifier;

        public DeviceAwaiter(
            IConnectionStatusService connectionStatusService,
            INetworkStatusEventNotifier networkStatusEventNotifier)
        {
            this.connectionStatusService = connectionStatusService;
            this.networkStatusEventNotifier = networkStatusEventNotifier;
        }

        public async Task<ConnectionStatus> WaitForDeviceConnectableAsync(SerialNumber serialNumber, CancellationToken ct, bool runInitialConnectionCheck = false)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            // Without this check the current status is not consulted, and the method waits only
            // for a change notification.
            if (runInitialConnectionCheck)
            {
                if (connectionStatusService.GetStatus(serialNumber) == ConnectionStatus.Ok)
                {
                    Log.Debug($"Device {serialNumber} is already connectable.");
                    return ConnectionStatus.Ok;
                }
            }

            try
            {
                Log.Debug($"Started waiting for {serialNumber}.");
                // The deadline is an absolute time five minutes after this line runs. Cancellation
                // through ct is not caught in this method, so it reaches the caller as an
                // OperationCanceledException instead of as a status.
                await connectionStatusService.ConnectionStatusChanged
                    .Where(n => n.SerialNumber == serialNumber && n.NewStatus == ConnectionStatus.Ok)
                    .Take(1)
                    .Timeout(DateTime.Now.AddMinutes(5))
                    .ToTask(ct);
                Log.Debug($"Finished waiting for {serialNumber}.");
                return ConnectionStatus.Ok;
            }
            catch (TimeoutException e)
            {
                Log.Warn($"Time out while waiting for {serialNumber}. {e}");
                return ConnectionStatus.NoContact;
            }
        }
        
        public async Task<ConnectionStatus> WaitForDeviceResourceConnectedAsync(SerialNumber serialNumber, TimeSpan timeout, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            try
            {
                Log.Debug($"Started waiting for {serialNumber}.");
                // The type pattern filters out notifications of other kinds, such as agent ones,
                // before the serial number and status are compared. A timeout of 30 seconds gives
                // a deadline 30,000 ms after this line runs.
                await networkStatusEventNotifier.NetworkStatusChanged
                    .Where(n => n is DeviceNetworkStatusChangedNotification deviceNetworkStatus && deviceNetworkStatus.SerialNumber == serialNumber && deviceNetworkStatus.NewStatus == global::NorraRia.Common.NetworkStatus.Connected)
                    .Take(1)
                    .Timeout(DateTime.Now.AddMilliseconds(timeout.TotalMilliseconds))
                    .ToTask(ct);
                Log.Debug($"Finished waiting for {serialNumber}.");
                return ConnectionStatus.Ok;
            }
            catch (TimeoutException e)
            {
                Log.Warn($"Time out while waiting for {serialNumber}. {e}");
                return ConnectionStatus.NoContact;
            }
            catch (OperationCanceledException e)
            {
                // Cancellation is reported as Unknown instead of being thrown, unlike in
                // WaitForDeviceConnectableAsync.
                Log.Info($"Operation canceled while waiting for {serialNumber}. {e}");
                return ConnectionStatus.Unknown;
            }
        }

        public async Task<ConnectionStatus> WaitForAgentResourceConnectedAsync(string agentId, TimeSpan timeout, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(agentId);

            try
            {
                Log.Debug($"Started waiting for agent with id {agentId}.");
                // Same pattern as the device resource method, but matched on agent id and
                // Connected status.
                await networkStatusEventNotifier.NetworkStatusChanged
                    .Where(n => n is AgentNetworkStatusChangedNotification agentNetworkStatus && agentNetworkStatus.Id == agentId && agentNetworkStatus.NewStatus == global::NorraRia.Common.NetworkStatus.Connected)
                    .Take(1)
                    .Timeout(DateTime.Now.AddMilliseconds(timeout.TotalMilliseconds))
                    .ToTask(ct);
                Log.Debug($"Finished waiting for agent with id {agentId}.");
                return ConnectionStatus.Ok;
            }
            catch (TimeoutException e)
            {
                Log.Warn($"Time out while waiting for agent with id {agentId}. {e}");
                return ConnectionStatus.NoContact;
            }
            catch (OperationCanceledException e)
            {
                Log.Info($"Operation canceled while waiting for agent with id {agentId}. {e}");
                return ConnectionStatus.Unknown;
            }
        }
    }
}
