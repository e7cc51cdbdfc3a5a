/*
 * Unlocks a door station's door and reports whether the door went back to inactive in time.
 * OpenDoorAsync finds the camera's device and its door I/O port, subscribes to door event changes,
 * and then calls ActivateDoorAsync. ActivateDoorAsync builds the port CGI request from the
 * device's connection info and credentials and sends it through the request policy service. The
 * result comes from the event subscription, not from the HTTP reply: the first Inactive door event
 * gives true, and reaching the TimeoutSeconds deadline gives false.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using System.Net;
    using System.Reactive.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using global::Common.Net;
    using Telvonex.Core.Logging;
    using CameraCompanion.Cameras;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Credentials;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.IOPorts;
    using CameraCompanion.LiveView.DoorStation;
    using CameraCompanion.Metadata.DoorEvent;
    using CameraCompanion.Wrappers.RequestPolicy;
    using global::Common.Extensions;

    #endregion

    internal class DoorControlService : IDoorControlService
    {
        /// <summary>
        /// The five placeholders are filled in this order: protocol scheme, address, port, port
        /// index and pulse time in milliseconds.
        /// </summary>
        private const string OpenDoorCgiPath = "{0}://{1}:{2}/telvonex-cgi/io/port.cgi?action={3}%3A%2F{4}%5C";
        /// <summary>
        /// Serves as the deadline for waiting on the door event and also as the HTTP request
        /// timeout.
        /// </summary>
        private const int TimeoutSeconds = 80;

        private readonly IDoorStationPortFinder doorStationPortFinder;
        private readonly IBasicAuthenticationWebTaskClient webTaskClient;
        private readonly IConnectionInfoProvider connectionInfoProvider;
        private readonly ICameraService cameraService;
        private readonly INetworkCredentialsService networkCredentialsService;
        private readonly IDoorEventStateChangedNotifier doorEventStateChangedNotifier;
        private readonly IRequestPolicyService requestPolicyService;

        public DoorControlService(IDoorStationPortFinder doorStationPortFinder, IBasicAuthenticationWebTaskClient webTaskClient, IConnectionInfoProvider connectionInfoProvider, ICameraService cameraService, INetworkCredentialsService networkCredentialsService, IDoorEventStateChangedNotifier doorEventStateChangedNotifier, IRequestPolicyService requestPolicyService)
        {
            this.doorStationPortFinder = doorStationPortFinder;
            this.webTaskClient = webTaskClient;
            this.connectionInfoProvider = connectionInfoProvider;
            this.cameraService = cameraService;
            this.networkCredentialsService = networkCredentialsService;
            this.doorEventStateChangedNotifier = doorEventStateChangedNotifier;
            this.requestPolicyService = requestPolicyService;
        }

        public async Task<bool> OpenDoorAsync(CameraId cameraId)
        {
            Log.Info("Opening door");

            // A missing camera and a camera without a device both end here with false, before any
            // request is sent.
            var device = this.cameraService.TryGetCamera(cameraId)?.Device;
            if (device == null)
            {
                Log.Warn($"Could not find device for {cameraId}. Unlock door failed.");
                return false;
            }

            var ioPort = await this.doorStationPortFinder.TryGetDoorStationPortAsync(device.SerialNumber);
            if (ioPort == null)
            {
                Log.Error($"Door port missing for {device}");
                return false;
            }

            var tcs = new TaskCompletionSource<bool>();

            var cts = new CancellationTokenSource(TimeSpan.FromSeconds(TimeoutSeconds));
            // When the deadline passes, the completion source is cancelled, so awaiting its task
            // throws OperationCanceledException and the method returns false.
            cts.Token.Register(() => tcs.TrySetCanceled());

            // The subscription is made before the request is sent, so an Inactive event that
            // arrives while the request is still in flight still completes the wait. Only the
            // state is checked, so any Inactive notification completes it.
            var subscription = this.doorEventStateChangedNotifier.DoorEventChanged
                .Where(d => d.State == PortState.Inactive)
                .Subscribe(n => tcs.TrySetResult(true));

            try
            {
                // A WebException during activation is logged inside ActivateDoorAsync and not
                // rethrown, so the method still goes on to wait for the event or the timeout.
                await this.ActivateDoorAsync(device, ioPort, cts.Token);

                return await tcs.Task;
            }
            catch (OperationCanceledException ex)
            {
                Log.Debug($"Operation cancelled. Exception: {ex}");
                return false;
            }
            finally
            {
                // This runs on every exit path, so neither the timer nor the subscription outlives
                // the call.
                cts.Dispose();
                subscription?.Dispose();
            }
        }

        private async Task ActivateDoorAsync(Device device, IOPort ioPort, CancellationToken ct)
        {
            Log.Info("Activating door");

            var connectionInfo = this.connectionInfoProvider.Create(device.SerialNumber);

            // Converts the port's pulse length to milliseconds; a pulse of 3 seconds gives 3000.
            var timeInMilliseconds = ioPort.PulseTimeInSeconds * 1000u;
            var uri = new Uri(OpenDoorCgiPath.FormatInvariant(connectionInfo.ProtocolScheme.GetDescription(), connectionInfo.Address, connectionInfo.Port, ioPort.PortIndex, timeInMilliseconds));

            var authenticationInfo = this.networkCredentialsService.GetAuthenticationInfo(device.SerialNumber);
            try
            {
                // The policy service runs the GET with the shared timeout and token, and the
                // response text is not used.
                await this.requestPolicyService.ExecuteDeviceRequestAsync(
                    () => this.webTaskClient.GetStringAsync(uri, authenticationInfo.Credentials, ct, TimeSpan.FromSeconds(TimeoutSeconds)),
                    uri);
            }
            catch (WebException ex)
            {
                Log.Warn($"Failed to unlock door on {device}. {ex}.");
            }

            Log.Info("Finished activating door");
        }
    }
}
