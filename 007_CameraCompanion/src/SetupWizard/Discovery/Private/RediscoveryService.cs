/*
 * Waits for a device to become reachable again. After a fixed 25-second wait it checks
 * connectivity once. If there is no contact, it races rediscovery against plain polling, takes
 * whichever finishes first, and cancels the other. Rediscovery finds the device by serial number
 * and writes its new port and address into the IP address cache. When contact is made, it waits on
 * the system-ready service before returning. The timeouts depend on product type: five minutes for
 * PritaRo, seven for anything else.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Constants;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Metadata.SystemReady;
using Common;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    internal class RediscoveryService : IRediscoveryService
    {
        private readonly IConnectivityService deviceConnectivityService;
        private readonly IDelayService delayService;
        private readonly ITimeSource timeSource;
        private readonly ISystemReadyService systemReadyService;
        private readonly IDeviceService deviceService;
        private readonly TimeSpan initialDelayTime = TimeSpan.FromSeconds(25);
        /// <summary>
        /// Serves both as the polling interval and as the pause before a repeated rediscovery.
        /// </summary>
        private readonly TimeSpan timeBetweenHttpConnectionAttempts = TimeSpan.FromSeconds(4);
        private readonly TimeSpan cameraConnectivityTimeout = TimeSpan.FromMinutes(7);
        private readonly TimeSpan nvrConnectivityTimeout = TimeSpan.FromMinutes(5);
        /// <summary>
        /// Used only when TryDiscoverAsync receives a default (zero) timeout.
        /// </summary>
        private readonly TimeSpan defaultDiscoveryTimeout = TimeSpan.FromSeconds(20);
        private readonly IDiscoveryService discoveryService;
        private readonly IIpAddressCache ipAddressCache;

        public RediscoveryService(IDiscoveryService discoveryService, IIpAddressCache ipAddressCache, IConnectivityService deviceConnectivityService, IDelayService delayService, ITimeSource timeSource, ISystemReadyService systemReadyService, IDeviceService deviceService)
        {
            this.discoveryService = discoveryService;
            this.ipAddressCache = ipAddressCache;
            this.deviceConnectivityService = deviceConnectivityService;
            this.delayService = delayService;
            this.timeSource = timeSource;
            this.systemReadyService = systemReadyService;
            this.deviceService = deviceService;
        }

        public async Task<ConnectionStatus> WaitForDeviceAsync(ProductType productType, Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            await delayService.WaitAsync(initialDelayTime, ct);

            Log.Info($"Checking initial connectivity for {device}.");
            var connectivity = await deviceConnectivityService.CheckConnectivityAsync(productType, device, ct);
            Log.Info($"Initial connectivity check for {device} returned {connectivity}.");
            // Only NoContact triggers rediscovery. There, the service wait follows only an Ok
            // result.
            if (connectivity == ConnectivityResult.NoContact)
            {
                var result = await WaitForDeviceAvailabilityWithRediscoveryAsync(productType, device, ct);
                if (result == ConnectionStatus.Ok)
                {
                    Log.Info($"Device {device} is now connectable. Waiting for services to start.");
                    await DelayForServicesToStartAsync(device, ct);
                    Log.Info($"Device {device} is now connectable. Finished waiting for services.");
                }

                return result;
            }

            Log.Info($"Device {device} is now connectable. Waiting for services to start.");
            await DelayForServicesToStartAsync(device, ct);
            Log.Info($"Device {device} is now connectable. Finished waiting for services.");
            // Any first result other than NoContact, InvalidCredentials included, waits for
            // services before being converted.
            return ConvertConnectivityResultToConnectionStatus(connectivity);
        }

        /// <summary>
        /// Both tasks share one linked source, so cancelling it after the first finishes stops the
        /// other. The first to finish decides the result, even when that result is NoContact.
        /// </summary>
        private async Task<ConnectionStatus> WaitForDeviceAvailabilityWithRediscoveryAsync(ProductType productType, Device device, CancellationToken ct)
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            var tasks = new List<Task<ConnectivityResult>>();

            Log.Info($"Rediscovery started for {device}.");
            var discoveryTask = RediscoverAndCheckConnectivityAsync(productType, device, cts.Token);
            tasks.Add(discoveryTask);

            Log.Info($"Polling started for {device}.");
            var connectivityTask = WaitForDeviceConnectivityAsync(productType, device, cts.Token);
            tasks.Add(connectivityTask);

            var task = await Task.WhenAny(tasks);

            cts.Cancel();

            // Awaiting the winner rethrows if it faulted. The losing task is cancelled but not
            // awaited.
            return ConvertConnectivityResultToConnectionStatus(await task);
        }

        private Task DelayForServicesToStartAsync(Device device, CancellationToken ct)
        {
            return systemReadyService.WaitAsync(device, ct);
        }

        /// <summary>
        /// Repeats until discovery fails or times out (NoContact), a check returns something other
        /// than NoContact, or the token is cancelled. Each repeat waits 4 s and starts a fresh
        /// discovery with the full product timeout. previousAddress is read from the cache only on
        /// the first call and then passed along unchanged.
        /// </summary>
        private async Task<ConnectivityResult> RediscoverAndCheckConnectivityAsync(ProductType productType, Device device, CancellationToken ct, string? previousAddress = null)
        {
            previousAddress ??= ipAddressCache.Get(device.SerialNumber).Address;
            if (!await TryRediscoverDeviceAsync(device, ct, GetConnectivityTimeoutFor(productType)))
            {
                Log.Info($"Discovery failed for {device}.");
                return ConnectivityResult.NoContact;
            }

            Log.Info($"Checking connectivity after rediscovery for {device}.");
            var connectivityResult = await deviceConnectivityService.CheckConnectivityAsync(productType, device, ct);
            Log.Info($"Connectivity check returned {connectivityResult} for {device}.");
            if (connectivityResult == ConnectivityResult.NoContact) {
                // start a new rediscovery try since this is unexpected
                await delayService.WaitAsync(timeBetweenHttpConnectionAttempts, ct);
                return await RediscoverAndCheckConnectivityAsync(productType, device, ct, previousAddress);
            }
            
            return connectivityResult;
        }

        private async Task<bool> TryRediscoverDeviceAsync(Device device, CancellationToken ct, TimeSpan discoveryTimeout = default)
        {
            Parameter.RequiresNotNull(device);

            var tasks = new List<Task<bool>>();
            // The list holds exactly one task, so All over the results equals that task's result.
            tasks.Add(TryDiscoverAsync(device.SerialNumber, ct, discoveryTimeout));

            var results = await Task.WhenAll(tasks);

            return results.All(b => b);
        }

        private async Task<bool> TryDiscoverAsync(SerialNumber serialNumber, CancellationToken ct, TimeSpan discoveryTimeout)
        {
            // A serial number that deviceService reports as in session counts as found. No search
            // is made and the cache is not touched.
            if (deviceService.IsSerialNumberInSession(serialNumber))
            {
                return true;
            }

            // A default TimeSpan is zero, so an explicit TimeSpan.Zero also becomes 20 s.
            var timeout = discoveryTimeout.Equals(default) ? defaultDiscoveryTimeout : discoveryTimeout;
            var device = await discoveryService.TryFindDeviceAsync(serialNumber, ct, timeout);
            if (device == null)
            {
                return false;
            }

            var oldConnectionInfo = ipAddressCache.Get(serialNumber);
            // Supplies the discovered port and address to the cached entry, leaving the second
            // argument at default.
            var newInfo = oldConnectionInfo.With(device.Port, default, device.Ipv4Address);
            if (oldConnectionInfo.Address != newInfo.Address)
            {
                Log.Info($"{serialNumber} was found on a new address. " + oldConnectionInfo.Address + " -> " + newInfo.Address + ".");
            }

            ipAddressCache.AddOrUpdate(newInfo);
            return true;
        }

        /// <summary>
        /// Waits 4 s before every check, so the first check comes 4 s in. Either the product
        /// timeout or the caller's token ends the loop, and the resulting cancellation is mapped to
        /// NoContact. For PritaRo, no more than 75 four-second waits fit in five minutes.
        /// </summary>
        private async Task<ConnectivityResult> WaitForDeviceConnectivityAsync(ProductType productType, Device device, CancellationToken ct)
        {
            var timeout = GetConnectivityTimeoutFor(productType);
            using var timeoutCts = timeSource.CreateCtsCanceledAfter(timeout);
            using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(timeoutCts.Token, ct);
            try
            {
                while (true)
                {
                    await delayService.WaitAsync(timeBetweenHttpConnectionAttempts, linkedCts.Token);
                    var connectivityResult = await deviceConnectivityService.CheckConnectivityAsync(productType, device, linkedCts.Token);
                    if (connectivityResult == ConnectivityResult.NoContact) continue;
                    return connectivityResult;
                }
            }
            catch (OperationCanceledException _)
            {
                return ConnectivityResult.NoContact;
            }
        }

        /// <summary>
        /// Maps the three known results one to one. Any other value is logged and treated as
        /// NoContact.
        /// </summary>
        private static ConnectionStatus ConvertConnectivityResultToConnectionStatus(ConnectivityResult connectivityResult)
        {
            switch (connectivityResult)
            {
                case ConnectivityResult.Ok:
                    return ConnectionStatus.Ok;
                case ConnectivityResult.InvalidCredentials:
                    return ConnectionStatus.InvalidCredentials;
                case ConnectivityResult.NoContact:
                    return ConnectionStatus.NoContact;
                default:
                    Log.Warn($"Unexpected status after rediscovery: {connectivityResult}. Returning NoContact");
                    return ConnectionStatus.NoContact;
            }
        }


        private TimeSpan GetConnectivityTimeoutFor(ProductType type)
        {
            // Only PritaRo gets the five-minute limit. Every other product type gets seven
            // minutes.
            return type == ProductType.PritaRo ? nvrConnectivityTimeout : cameraConnectivityTimeout;
        }
    }
}
