/*
 * Decides whether an offline site can be reached by probing every one of its devices at once with
 * the stored credentials. CheckSiteAccessibilityAsync first puts each device's certificate
 * thumbprint into the shared cache. It then starts one probe per device and passes a copy of the
 * probe list to telemetry. It awaits the probes in the order they finish and returns as soon as
 * one device is accessible. When no device answers, an incorrect password on any device outranks
 * plain inaccessibility, and only the all-inaccessible outcome clears the thumbprint cache. Each
 * probe builds its connection from the scheme resolver's current result plus the device's address,
 * username and password.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.OfflineMode.OfflineTelemetry;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using CameraCompanion.OfflineMode.SchemeResolver;
using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Telvonex.Vapix.Parameters;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Core.Contracts;

namespace CameraCompanion.OfflineMode.Private.Access
{
    internal class OfflineAccessService : IOfflineAccessService
    {
        private readonly IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IOfflineTelemetryService offlineTelemetryService;
        private readonly SchemeResolverService schemeResolverService;
        /// <summary>
        /// Shared cache that is filled before any probe runs and cleared only when every device of
        /// the site is inaccessible.
        /// </summary>
        private readonly IThumbprintCertificateCache thumbprintCertificateCache;

        public OfflineAccessService(
            IBasicDeviceInformationClientWrapper basicDeviceInformationClientWrapper,
            IParamClientWrapper paramClientWrapper,
            IOfflineTelemetryService offlineTelemetryService,
            SchemeResolverService schemeResolverService,
            IThumbprintCertificateCache thumbprintCertificateCache)
        {
            this.basicDeviceInformationClientWrapper = basicDeviceInformationClientWrapper;
            this.paramClientWrapper = paramClientWrapper;
            this.offlineTelemetryService = offlineTelemetryService;
            this.schemeResolverService = schemeResolverService;
            this.thumbprintCertificateCache = thumbprintCertificateCache;
        }

        public Task<SiteAccessibility> CheckSiteAccessibilityAsync(OfflineSite offlineSite, CancellationToken ct)
        {
            return Log.Context(async () =>
            {
                Parameter.RequiresNotNull(offlineSite);
                Log.Info($"Accessing devices in {offlineSite.Name} - {offlineSite.Id}");

                // An empty site is reported as Accessible without probing anything, and the
                // thumbprint cache is not touched.
                if (!offlineSite.Devices.Any())
                {
                    Log.Warn($"Offline site has no devices.");
                    return SiteAccessibility.Accessible;
                }

                // Cache the thumbprint so that we can selectively trust this certificate later
                CacheDeviceThumbprints(offlineSite.Devices);

                // ToList runs the lazy Select right away, so every probe starts here and they all
                // run concurrently.
                var tasks = offlineSite.Devices.Select(d => CheckDeviceAccessibilityAsync(d, ct)).ToList();
                // Telemetry gets its own copy of the list, so the removals in the loop below do
                // not change what it waits on. It is not awaited, so the site result never waits
                // for telemetry, and the results are still saved after an early return.
                HandleTelemetryAsync(new List<Task<DeviceAccessibility>>(tasks)).FailOnFaulted();

                var accessibilityResults = new List<DeviceAccessibility>();
                // Probes are handled in completion order. With three devices where the second
                // finishes first as Accessible, the method returns at once, and the other two
                // probes keep running for telemetry.
                while (tasks.Any())
                {
                    var completed = await Task.WhenAny(tasks);
                    tasks.Remove(completed);
                    // The device probe turns non-fatal exceptions into a result value, so this
                    // await normally yields a DeviceAccessibility rather than throwing.
                    var result = await completed;
                    accessibilityResults.Add(result);

                    if (result == DeviceAccessibility.Accessible)
                    {
                        Log.Info($"At least one device is accessible.");
                        return SiteAccessibility.Accessible;
                    }
                }

                // Reached only when no device was accessible. For results [Inaccessible,
                // IncorrectPassword], the site is reported as IncorrectPassword and the cached
                // thumbprints are kept.
                if (accessibilityResults.Any(r => r == DeviceAccessibility.IncorrectPassword))
                {
                    Log.Info($"At least one device has incorrect password.");
                    return SiteAccessibility.IncorrectPassword;
                }

                // Clearing happens only on this all-inaccessible path, which drops the thumbprints
                // cached at the start of this call.
                thumbprintCertificateCache.Clear();
                Log.Info($"All devices are inaccessible.");
                return SiteAccessibility.Inaccessible;
            });
        }

        /// <summary>
        /// Task.WhenAll keeps the input order, so the saved list lines up with the site's device
        /// order, whatever order the probes finish in.
        /// </summary>
        private async Task HandleTelemetryAsync(IEnumerable<Task<DeviceAccessibility>> tasks)
        {
            DeviceAccessibility[] deviceAccessibilities = await Task.WhenAll(tasks);
            await offlineTelemetryService.SaveAccessResultsAsync(new List<DeviceAccessibility>(deviceAccessibilities));
        }

        /// <summary>
        /// Reads the resolver's result at call time, so every device probed here uses whatever port
        /// and scheme the resolver holds at that moment.
        /// </summary>
        private Task<DeviceAccessibility> CheckDeviceAccessibilityAsync(OfflineDevice offlineDevice, CancellationToken ct)
        {
            return Log.Context(async () =>
            {
                Log.Info($"Accessing {offlineDevice.SerialNumber} at {offlineDevice.Address}.");

                ResolvedSchemeResult resolvedSchemeResult = schemeResolverService.ResolvedSchemeResult;
                var connectionInfo = new ConnectionInfo(resolvedSchemeResult.Port, resolvedSchemeResult.ProtocolScheme, offlineDevice.Address);
                var credential = new NetworkCredential(offlineDevice.Username, offlineDevice.Password);

                return await CheckDeviceAccessibilityAsync(offlineDevice, connectionInfo, credential, ct);
            });
        }

        /// <summary>
        /// A call that completes without an exception counts as Accessible; the returned properties
        /// or parameters are not inspected.
        /// </summary>
        private async Task<DeviceAccessibility> CheckDeviceAccessibilityAsync(OfflineDevice offlineDevice, ConnectionInfo connectionInfo, NetworkCredential credential, CancellationToken ct)
        {
            try
            {
                // PritaRo devices are probed through the basic device information call; all other
                // product types get a request for the single serial-number parameter.
                if (offlineDevice.ProductType == ProductType.PritaRo)
                {
                    await basicDeviceInformationClientWrapper.GetAllPropertiesAsync(connectionInfo, credential, ct);
                }
                else
                {
                    var properties = new[] { Telvonex.Vapix.Parameters.Properties.System.SerialNumber };
                    await paramClientWrapper.GetParametersAsync(connectionInfo, credential, properties, ct);
                }

            }
            catch (InvalidCredentialsException)
            {
                Log.Info($"{offlineDevice.SerialNumber} has a different password.");
                return DeviceAccessibility.IncorrectPassword;
            }
            catch (UserSetupRequiredException)
            {
                Log.Info($"{offlineDevice.SerialNumber} is restored and requires configuration.");
                return DeviceAccessibility.Inaccessible;
            } 
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info($"{offlineDevice.SerialNumber} is inaccessible.");
                return DeviceAccessibility.Inaccessible;
            }

            Log.Info($"{offlineDevice.SerialNumber} is accessible.");
            return DeviceAccessibility.Accessible;
        }

        private void CacheDeviceThumbprints(IEnumerable<OfflineDevice> offlineSiteDevices)
        {
            foreach (var offlineSiteDevice in offlineSiteDevices)
            {
                AddOrUpdateThumbprint(offlineSiteDevice.SerialNumber, offlineSiteDevice.CertificateThumbprint);
            }
        }

        private void AddOrUpdateThumbprint(SerialNumber serialNumber, string thumbprint)
        {
            // A null or empty thumbprint is skipped, so an existing cache entry for that serial
            // number is neither overwritten nor removed.
            if (string.IsNullOrEmpty(thumbprint))
            {
                return;
            }

            thumbprintCertificateCache.AddOrUpdate(serialNumber, thumbprint);
        }
    }
}
