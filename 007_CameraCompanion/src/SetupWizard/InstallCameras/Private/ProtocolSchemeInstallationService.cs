/*
 * Switches wizard devices between HTTP and HTTPS during installation. For each device it fetches
 * the certificate thumbprint through the device certificate service, then publishes a protocol
 * scheme change for the device's serial number. The HTTP path stores the thumbprint against a site
 * and reports the device's install status through the mediator before and after. The HTTPS path
 * puts the thumbprint in the in-memory cache and only then publishes the change.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.Certificates;
using CameraCompanion.Devices.Certificates.Private;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.OfflineMode;
using CameraCompanion.SetupWizard.Finish;
using Common.Mediating;
using static CameraCompanion.Common.Constants.ProtocolScheme;

namespace CameraCompanion.SetupWizard.InstallCameras.Private;

/// <inheritdoc />
internal class ProtocolSchemeInstallationService : IProtocolSchemeInstallationService
{
    private readonly IProtocolSchemePublisher protocolSchemePublisher;
    private readonly IThumbprintCertificateCache thumbprintCertificateCache;
    private readonly IDeviceCertificateService deviceCertificateService;
    private readonly IMediator mediator;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="protocolSchemePublisher">Publish protocol scheme change.</param>
    /// <param name="thumbprintCertificateCache">Thumbprint certificate cached.</param>
    /// <param name="mediator">Mediator.</param>
    /// <param name="deviceCertificateService">Store the device certificates in database.</param>
    public ProtocolSchemeInstallationService(
        IProtocolSchemePublisher protocolSchemePublisher,
        IThumbprintCertificateCache thumbprintCertificateCache,
        IDeviceCertificateService deviceCertificateService,
        IMediator mediator)
    {
        this.protocolSchemePublisher = protocolSchemePublisher;
        this.thumbprintCertificateCache = thumbprintCertificateCache;
        this.deviceCertificateService = deviceCertificateService;
        this.mediator = mediator;
    }

    /// <inheritdoc />
    public async Task EnableHttpAsync(IImmutableList<WizardDevice> devices, string siteId, CancellationToken ct)
    {
        // All devices are processed concurrently, and the returned task finishes once every one is
        // done. It faults if any device's task throws, and an empty list completes at once.
        await Task.WhenAll(devices.Select(d => StoreCertificateAndSwitchToHttpAsync(d, siteId, ct)));
    }

    /// <inheritdoc />
    public async Task<bool> GenerateCertificateAndSwitchToHttpsAsync(WizardDevice device, CancellationToken ct)
    {
        var certificateThumbprintResponse = await deviceCertificateService.TryGetDeviceCertificateThumbprintAsync(device, device.ProductType, ct);

        // The HTTPS change is published only when a certificate was obtained, and the cache entry
        // is written before that notification goes out.
        if (certificateThumbprintResponse.TryGetResult(out var certificate))
        {
            thumbprintCertificateCache.AddOrUpdate(device.SerialNumber, certificate.ExtractThumbprint());
            protocolSchemePublisher.Notify(new ProtocolSchemeChangedNotification(device.SerialNumber, Https));
            return true;
        }

        // On failure nothing is cached and no HTTPS change is published, so the caller must act on
        // the false result.
        Log.Warn("Unable to generate thumbprint for device {0}.", device.SerialNumber);
        return false;
    }

    private async Task StoreCertificateAndSwitchToHttpAsync(WizardDevice device, string siteId, CancellationToken ct)
    {
        mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, DeviceInstallationStatus.StoringDeviceInfo));
        // A failed store is only logged. The device is still switched to HTTP and marked as
        // waiting, so one failure does not halt the other devices in the batch.
        if (!await deviceCertificateService.TryGetAndStoreDeviceCertificateThumbprintAsync(siteId, device, device.ProductType, ct))
        {
            Log.Warn("Unable to store thumbprint for device {0}.", device.SerialNumber);
        }

        protocolSchemePublisher.Notify(new ProtocolSchemeChangedNotification(device.SerialNumber, Http));

        mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, DeviceInstallationStatus.WaitingForOtherDevices));
    }
}
