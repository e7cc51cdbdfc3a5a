using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.DeviceService;
using static Telvonex.Vapix.Parameters.System;
using CameraCompanion.Common.Constants;
using CameraCompanion.Common.Delay;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.OfflineMode;
using CameraCompanion.Telemetry;
using CameraCompanion.Wrappers.Connect.Devices;
using CameraCompanion.Wrappers.Vapix.DeviceService;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Common.Telemetry;

namespace CameraCompanion.Devices.Certificates.Private
{
    [SingleInstance]
    internal sealed class DeviceCertificateService : IDeviceCertificateService
    {
        /// <summary>
        /// Represents the delay that should be used when waiting before trying again to store the device certificate thumbprint.
        /// </summary>
        private static readonly TimeSpan StoreCertificateRetryDelay = TimeSpan.FromMilliseconds(100);
        private static readonly TimeSpan DelayBetweenConnectivityChecks = TimeSpan.FromSeconds(5);
        private static readonly TimeSpan ConnectivityTimeout = TimeSpan.FromSeconds(60);

        private const string HttpAndHttpsPolicy = "both";
        private const int StoreCertificateRetryLimit = 5;
        private const int GetOrGenerateActiveCertificateRetryLimit = 2;

        private static readonly TimeSpan GetOrGenerateActiveCertificateRetryDelay =
            TimeSpan.FromMilliseconds(100);

        private readonly ICertificateClientWrapper certificateClientWrapper;
        private readonly IDelayService delayService;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly IConnectivityService connectivityService;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IThumbprintCertificateCache thumbprintCertificateCache;
        private readonly IProtocolSchemePublisher protocolSchemePublisher;

        public DeviceCertificateService(
            ICertificateClientWrapper certificateClientWrapper,
            IDelayService delayService,
            IDevicesClientWrapper devicesClientWrapper,
            IConnectivityService connectivityService,
            IParamClientWrapper paramClientWrapper,
            IThumbprintCertificateCache thumbprintCertificateCache,
            IProtocolSchemePublisher protocolSchemePublisher)
        {
            this.certificateClientWrapper = certificateClientWrapper;
            this.delayService = delayService;
            this.devicesClientWrapper = devicesClientWrapper;
            this.connectivityService = connectivityService;
            this.paramClientWrapper = paramClientWrapper;
            this.thumbprintCertificateCache = thumbprintCertificateCache;
            this.protocolSchemePublisher = protocolSchemePublisher;
        }

        /// <summary>
        /// Get active device certificate thumbprint for a given device. If there is a valid
        /// device certificate stored, it will be activated, otherwise a default one will be
        /// generated.
        /// </summary>
        /// <param name="device">The device to get certificate thumbprint for</param>
        /// <param name="productType">The type of the device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>
        /// Service response with the device certificate thumbprint and indication if getting
        /// it was successful.
        /// </returns>
        public async Task<ServiceResponse<Certificate>>
            TryGetDeviceCertificateThumbprintAsync(Device device, ProductType productType, CancellationToken ct)
        {
            device.RequiresNotNull();
            using (Log.CreateDisposableContext())
            {
                Log.Debug($"Getting certificate thumbprint for device {device}.");

                uint retryCounter = 0;

                try
                {
                    // At most GetOrGenerateActiveCertificateRetryLimit (2) attempts, with a 100 ms
                    // pause after each failure, including after the last one.
                    while (retryCounter < GetOrGenerateActiveCertificateRetryLimit)
                    {
                        using (Log.CreateDisposableContext())
                        {
                            ct.ThrowIfCancellationRequested();

                            // Failures inside TryGetActiveCertificateAsync come back as (false,
                            // null) instead of being thrown, so only cancellation and fatal
                            // exceptions leave this loop early.
                            var (success, certificate) = await TryGetActiveCertificateAsync(device, productType, ct);
                            if (success)
                            {
                                return new ServiceResponse<Certificate>(certificate);
                            }

                            Log.Debug($"Failed to get or generate active certificate for device {device}. " +
                                $"Waiting {GetOrGenerateActiveCertificateRetryDelay} ms and trying again (Retry {retryCounter}).");
                            retryCounter++;
                            await delayService.WaitAsync(GetOrGenerateActiveCertificateRetryDelay, ct);
                        }
                    }
                }
                finally
                {
                    // Sends the number of failed attempts, 0 when the first attempt succeeds, and
                    // also runs when cancellation or an exception ends the loop.
                    SendTrackDataForCertificateGeneration(retryCounter);
                }
                

                return ServiceResponse<Certificate>.FailedResponse;
            }
        }

        public async Task<bool> TryGetAndStoreDeviceCertificateThumbprintAsync(string siteId, Device device, ProductType productType, CancellationToken ct)
        {
            siteId.RequiresNotNull();
            device.RequiresNotNull();

            Log.Debug($"Getting and storing certificate thumbprint for device {device}.");
            uint retryCounter = 0;
            try
            {
                // Same two-attempt loop as TryGetDeviceCertificateThumbprintAsync; when a
                // certificate is found, the store step's result becomes the result and no further
                // certificate attempt is made.
                while (retryCounter < GetOrGenerateActiveCertificateRetryLimit)
                {
                    ct.ThrowIfCancellationRequested();

                    var (success, certificate) = await TryGetActiveCertificateAsync(device, productType, ct);
                    if (success)
                    {
                        // A failed store returns false at once without fetching the certificate
                        // again; the store has its own retries.
                        return await TryStoreCertificateThumbprintAsync(siteId, device.SerialNumber, certificate, ct);
                    }

                    Log.Debug($"Some certificate operation failed for device {device}. Waiting " +
                              $"{GetOrGenerateActiveCertificateRetryDelay}ms and trying again (Retries " +
                               $"{retryCounter}).");
                    retryCounter++;
                    await delayService.WaitAsync(GetOrGenerateActiveCertificateRetryDelay, ct);
                }
            }
            finally
            {
                SendTrackDataForCertificateGeneration(retryCounter);
            }
            return false;
        }

        /// <summary>
        /// Stores certificate thumbprint in the cloud with a retry.
        /// </summary>
        /// <param name="siteId">Site id of the device to store thumbprint for</param>
        /// <param name="serialNumber">Serial number of the device to store thumbprint for</param>
        /// <param name="certificate">The certificate</param>
        /// <param name="ct">the cancellation token</param>
        /// <returns>
        /// Whether or not storing the certificate thumbprint was successful.
        /// </returns>
        private async Task<bool> TryStoreCertificateThumbprintAsync(string siteId, SerialNumber serialNumber, Certificate certificate, CancellationToken ct)
        {
            uint retryCounter = 0;
            try
            {
                // Up to 5 update attempts, 100 ms apart; the counter sent to telemetry equals the
                // number of failed attempts.
                while (retryCounter < StoreCertificateRetryLimit)
                {
                    ct.ThrowIfCancellationRequested();

                    // The thumbprint is extracted from the same certificate on every attempt.
                    string thumbprint = certificate.ExtractThumbprint();

                    // Only the thumbprint argument is set; the other optional fields are passed as
                    // null.
                    bool deviceUpdateSuccessful = await devicesClientWrapper.UpdateDeviceAsync(serialNumber, siteId, ct, null, null, null, null, thumbprint);

                    if (deviceUpdateSuccessful)
                    {
                        return true;
                    }

                    Log.Debug($"Failed to store the device certificate thumbprint for device " +
                              $"{serialNumber}. Waiting {StoreCertificateRetryDelay}ms and trying again " +
                              $"(Retries {retryCounter}).");
                    retryCounter++;
                    await delayService.WaitAsync(StoreCertificateRetryDelay, ct);
                }
            }
            finally
            {
                SendTrackDataForStoreDeviceCertificateThumbprint(retryCounter);
            }

            Log.Error($"Failed to store device certificate thumbprint for device {serialNumber}");

            return false;
        }

        /// <summary>
        /// Try to get the certificate thumbprint of an active device certificate, if that
        /// fails because there is no valid device certificate on the device, a default
        /// certificate will be generated.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="productType">The produc type of the device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>
        /// Whether or not it was successful and the certificate thumbprint of the active device
        /// certificate.
        /// </returns>
        private async
            Task<(bool Success, Certificate Certificate)>
                TryGetActiveCertificateAsync(Device device, ProductType productType, CancellationToken ct)
        {
            try
            {
                // A failure here means listing found nothing and generating a default certificate
                // also failed.
                var (success, certificates) = await TryGetDeviceCertificatesAsync(device, ct);
                if (!success)
                {
                    return (false, null);
                }

                var (activationSuccess, activatedCertificate) = await TryGetActivatedDeviceCertificateAsync(device, productType, certificates, ct);

                if (!activationSuccess)
                {
                    return (false, null);
                }

                return (true, activatedCertificate);
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Error($"Unexpected error occured when trying to get and activate device " +
                          $"certificate from device {device}. Message: {exception.Message}");
            }

            return (false, null);
        }

        /// <summary>
        /// Try to get device certificates. If no valid certificate is found, a default
        /// certificate will be generated on the device.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>
        /// Whether or not getting the device certificates was successful and the list of
        /// device certificates.
        /// </returns>
        private async Task<(bool Success, List<Certificate> Certificates)> TryGetDeviceCertificatesAsync(Device device, CancellationToken ct)
        {
            var certificates = await GetDeviceCertificatesAsync(device, ct);

            // Only certificates that pass IsTelvonexCertificate for this serial number count, so
            // other certificates on the device do not stop a default one from being generated.
            if (certificates.Any())
            {
                return (true, certificates);
            }

            Log.Info($"Generating a default certificate on {device}.");
            var (generateSuccess, defaultCertificate) = await TryGenerateDefaultCertificateAsync(device, ct);

            // On success the list holds just the generated certificate, which is then the
            // activation candidate.
            return generateSuccess ? (true, new List<Certificate>() { defaultCertificate })
                                   : (false, new List<Certificate>());
        }

        /// <summary>
        /// Try to get device certificate status and activate the device certificate if there
        /// is no active device certificate.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="productType">The produc type of the device</param>
        /// <param name="validCertificates">List of valid device certificates</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>
        /// Whether or not the activation was successfuland the device certificate.
        /// </returns>
        private async
            Task<(bool Success, Certificate Certificate)>
                TryGetActivatedDeviceCertificateAsync(Device device,
                                                      ProductType productType,
                                                      List<Certificate> validCertificates,
                                                      CancellationToken ct)
        {
            // Activity is decided from one status query matched against the filtered list, so
            // active certificates that failed the filter are not counted.
            var activeCertificates = await GetActiveCertificatesAsync(validCertificates, device, ct);

            // Two or more active certificates are treated as a failure rather than picking one, so
            // callers retry instead of reporting a thumbprint that may not be the one the device
            // serves.
            if (activeCertificates.Count > 1)
            {
                Log.Error($"Expected to get 1 active certificate on device {device}, " +
                          $"but was {activeCertificates.Count}.");
                return (false, null);
            }
            else if (activeCertificates.Count == 1)
            {
                return (true, activeCertificates.Single());
            }

            // Reached only with no active certificate; validCertificates is never empty here
            // because TryGetDeviceCertificatesAsync returns either a non-empty list or failure, so
            // First() cannot throw on that path.
            var activeCertificateCandidate = validCertificates.First();
            Log.Info($"Activating certificate with id " +
                        $"{activeCertificateCandidate.CertificateIdField} on {device}.");
            // Activation is not wrapped in the try below, so if it throws, the cache and scheme
            // are never changed and the exception reaches TryGetActiveCertificateAsync.
            await certificateClientWrapper.ActivateCertificateAsync(device, activeCertificateCandidate.CertificateIdField, productType, ct);

            // For the activation window the cache holds the new thumbprint and HTTPS is announced,
            // so the connectivity checks during the restart can reach the device over HTTPS; the
            // finally block undoes both on every exit, including failures and exceptions.
            try
            {
                thumbprintCertificateCache.AddOrUpdate(device.SerialNumber, activeCertificateCandidate.ExtractThumbprint());
                protocolSchemePublisher.Notify(new ProtocolSchemeChangedNotification(device.SerialNumber, ProtocolScheme.Https));

                Log.Info($"Waiting for {device}'s web server to restart.");

                // After activating certificate, the device need to restart its web server.
                if (!await TryWaitForWebServerToRestartAsync(device, productType))
                {
                    Log.Error($"Device {device} stopped responding after certificate activation.");
                    return (false, null);
                }

                Log.Info($"Checking if {device}'s web server group policy is set to both.");

                // Check if the group policy for each role is set to both using HTTP and HTTPS.
                // New certificate will be activated after the first time we set
                // "Use only HTTPS" for a device.
                if (await IsHttpPolicyBothAsync(device, productType, ct))
                {
                    Log.Info($"{device}'s web server group policy is correct.");
                    return (true, activeCertificateCandidate);
                }

                Log.Info($"{device}'s web server group policy requires update, updating policy to 'both'.");

                if (await TryEnableHttpAndHttpsAsync(device, ct))
                {
                    return (true, activeCertificateCandidate);
                }

                return (false, null);
            }
            finally
            {
                // Runs in reverse order of the setup: HTTP is announced again and the cached
                // thumbprint is removed whether activation succeeded, failed or threw.
                protocolSchemePublisher.Notify(new ProtocolSchemeChangedNotification(device.SerialNumber, ProtocolScheme.Http));
                thumbprintCertificateCache.TryRemove(device.SerialNumber);
            }
        }

        /// <summary>
        /// Get device certificates that are active.
        /// </summary>
        /// <param name="certificates">The list of device certificates</param>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>List of active device certificates.</returns>
        private async Task<List<Certificate>>
            GetActiveCertificatesAsync(List<Certificate> certificates, Device device, CancellationToken ct)
        {
            var certificatesStatus = await certificateClientWrapper.GetCertificatesStatusAsync(device, ct);

            return certificates.Where(c => c.IsActiveCertificate(certificatesStatus))
                               .ToList();
        }

        /// <summary>
        /// Try to generate a default device certificate.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>
        /// Whether or not the generation was successful and the default device certificate.
        /// </returns>
        private async Task<(bool Success, Certificate Certificate)>
            TryGenerateDefaultCertificateAsync(Device device, CancellationToken ct)
        {
            try
            {
                var defaultCertificate = await certificateClientWrapper.GenerateCertificateAsync(device, ct);

                return (true, defaultCertificate);
            }
            catch (VapixProtocolException exception)
            {
                Log.Error($"Certificate generation error for {device}. Exception: {exception}");
            }
            return (false, null);
        }

        /// <summary>
        /// Get device certificates from a device.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The device certificates issued for the device.</returns>
        private async Task<List<Certificate>> GetDeviceCertificatesAsync(Device device, CancellationToken ct)
        {
            var deviceCertificates = await certificateClientWrapper.GetCertificatesAsync(device, ct);

            // Keeps only certificates that IsTelvonexCertificate accepts for this device's serial
            // number.
            return deviceCertificates.ToList()
                                     .Where(c => c.IsTelvonexCertificate(device.SerialNumber))
                                     .ToList();
        }

        /// <summary>
        /// Try wait for device web server to restart after activating a new device
        /// certificate.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="productType">The produc type of the device</param>
        /// <returns>Whether or not connectivity could be established.</returns>
        private async Task<bool> TryWaitForWebServerToRestartAsync(Device device, ProductType productType)
        {
            // Bounds the whole wait at 60 s; with a 5 s delay per round that allows about 12
            // connectivity checks. The caller's token is not passed in, so this wait ignores outer
            // cancellation.
            using var waitCts = new CancellationTokenSource(ConnectivityTimeout);

            try
            {
                while (true)
                {
                    // The delay comes before the first check so the device has time to take its
                    // web server down; checking at once could still see the old server answer and
                    // return too early.
                    await delayService.WaitAsync(DelayBetweenConnectivityChecks, waitCts.Token);
                    // Try to connect to the device to make sure the webserver has restarted.
                    var connectivityResult = await connectivityService.CheckConnectivityAsync(productType, device, waitCts.Token);

                    // Any result other than NoContact counts as the server being back, even one
                    // that is not a full success.
                    if (connectivityResult != ConnectivityResult.NoContact)
                    {
                        return true;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Log.Warn($"Failed to connect to {device} after configuring https (web server restart)");
                return false;
            }
        }

        /// <summary>
        /// Check if the group policy is set to use both HTTP and HTTPS.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="productType">The produc type of the device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Whether or not the group policy was set correctly</returns>
        private async Task<bool> IsHttpPolicyBothAsync(Device device, ProductType productType, CancellationToken ct)
        {
            // Only door stations and cameras have the group policy parameters; every other product
            // type is reported as already correct so activation can finish.
            if (productType != ProductType.DoorStation && productType != ProductType.Camera)
            {
                return true;
            }

            var policyParameters = new[] { BoaGroupPolicy.admin, BoaGroupPolicy.@operator, BoaGroupPolicy.viewer };
            var parameters = await paramClientWrapper.GetParametersAsync(device, policyParameters, ct);

            // All three roles must read exactly "both"; a single role set otherwise makes the
            // policy be rewritten for every role.
            return policyParameters.All(p => parameters[p] == HttpAndHttpsPolicy);
        }

        /// <summary>
        /// Try to set the group policy to use both HTTP and HTTPS.
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Whether or not the group policy was successfully set</returns>
        private async Task<bool> TryEnableHttpAndHttpsAsync(Device device, CancellationToken ct)
        {
            try
            {
                // All three roles are written in one call; any non-fatal exception counts as
                // failure and is logged, not thrown.
                await paramClientWrapper.SetParametersAsync(device,
                    new System.Collections.Specialized.NameValueCollection
                    {
                        { BoaGroupPolicy.admin, HttpAndHttpsPolicy },
                        { BoaGroupPolicy.@operator, HttpAndHttpsPolicy },
                        { BoaGroupPolicy.viewer, HttpAndHttpsPolicy }
                    }, ct);

                return true;
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                Log.Warn($"Failed to set group policy on {device}. {exception}.");
            }

            return false;
        }

        private static void SendTrackDataForStoreDeviceCertificateThumbprint(uint count)
        {
            var trackData = TrackData.Create()
                .AddNumberOfRetriesToStoreDeviceCertificateThumbprint(count);

            Track.Event(TelemetryCategory.Connection, TelemetryLabel.StoreDeviceCertificateThumbprint, trackData);
        }

        private static void SendTrackDataForCertificateGeneration(uint count)
        {
            var trackData = TrackData.Create()
                .AddNumberOfRetriesToCreateDeviceCertificate(count);

            Track.Event(TelemetryCategory.Connection, TelemetryLabel.CreateDeviceCertificate, trackData);
        }
    }
}
