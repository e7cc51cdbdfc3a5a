/*
 * Polls a device until its connectivity check reports Ok, within a 60-second limit or until the
 * caller cancels, and reports whether that happened. WaitForConnectionAsync links a timer-driven
 * token with the caller's token and hands it to TryConnectAsync. TryConnectAsync loops over
 * connectivity checks with a 5-second pause after each one. When either token cancels, the loop
 * ends with OperationCanceledException, which becomes false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    internal class DeviceConnectableService : IDeviceConnectableService
    {
        /// <summary>
        /// The limit covers the whole wait, including the pauses, and is counted from when
        /// WaitForConnectionAsync creates its token source.
        /// </summary>
        private readonly TimeSpan connectivityTimeout = TimeSpan.FromSeconds(60);
        private readonly TimeSpan timeBetweenHttpConnectionAttempts = TimeSpan.FromSeconds(5);

        private readonly IConnectivityService connectivityService;
        private readonly ITimeSource timeSource;
        private readonly IDelayService delayService;

        public DeviceConnectableService(IConnectivityService connectivityService, ITimeSource timeSource, IDelayService delayService)
        {
            this.connectivityService = connectivityService;
            this.timeSource = timeSource;
            this.delayService = delayService;
        }

        public async Task<bool> WaitForConnectionAsync(Device device, ProductType productType, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // The linked source cancels when either the timeout fires or the caller cancels. Both
            // sources are disposed when the method exits.
            using (CancellationTokenSource timeoutCts = timeSource.CreateCtsCanceledAfter(connectivityTimeout))
            using (CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct))
            {
                try
                {
                    await TryConnectAsync(device, productType, linkedCts.Token);
                }
                catch (OperationCanceledException)
                {
                    // A timeout and a caller cancellation both give false, so the caller cannot
                    // tell them apart.
                    return false;
                }

                return true;
            }
        }

        private async Task TryConnectAsync(Device device, ProductType productType, CancellationToken ct)
        {
            // Starting at Unknown makes the loop run at least one check.
            ConnectivityResult connectivityResult = ConnectivityResult.Unknown;

            while (connectivityResult != ConnectivityResult.Ok)
            {
                try
                {
                    // The pause below also follows the check that returns Ok, so a success returns
                    // only after that wait. A VapixException skips the pause, so the next check
                    // follows at once.
                    connectivityResult = await connectivityService.CheckConnectivityAsync(productType, device, ct);

                    // Don't flood device with requests. 
                    await delayService.WaitAsync(timeBetweenHttpConnectionAttempts, ct);
                }
                catch (VapixException exception)
                {
                    Log.Debug($"Failed to communicate with {device}. {exception}.");
                }
            }
        }
    }
}
