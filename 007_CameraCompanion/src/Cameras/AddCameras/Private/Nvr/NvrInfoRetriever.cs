/*
 * Gathers everything needed to add a recorder, given its serial number. The hardware ID is read
 * first because the restore check and the firmware lookup need it. Nine more queries then run at
 * the same time and are joined by Task.WhenAll. An online firmware deployment lookup follows,
 * using the firmware version and the hardware ID. The results are assembled into recorder details
 * and wrapped in an AddDeviceInfo carrying a recorder builder. VAPIX failures other than invalid
 * credentials or user setup required are logged and give null, while those two exceptions reach
 * the caller.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Immutable;
using System.Net;
using CameraCompanion.Credentials;
using CameraCompanion.Devices;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Nvr.System;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Wrappers.Connect.Firmware;
using CameraCompanion.Wrappers.Vapix.Aca;
using Common;
using Telvonex.Core.Logging;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix;
using Telvonex.Vapix.TelvonexCameraAssistant;

namespace CameraCompanion.Cameras.AddCameras.Private.Nvr;

internal class NvrInfoRetriever : INvrInfoRetriever
{
    private readonly IDeviceBrandClient deviceBrandClient;
    private readonly INvrSystemService nvrSystemService;
    private readonly IDeviceFactory deviceFactory;
    private readonly INvrStorageApiService nvrStorageApiService;
    private readonly INvrConnectedDevicesService nvrConnectedDevicesService;
    private readonly INvrNetworkSettingsService nvrNetworkSettingsService;
    private readonly IConnectionInfoProvider connectionInfoProvider;
    private readonly IRestoreDeviceInfoService restoreDeviceInfoService;
    private readonly IAcaClientWrapper acaClientWrapper;
    private readonly IFirmwareClientWrapper firmwareClientWrapper;

    public NvrInfoRetriever(INvrSystemService nvrSystemService,
        IDeviceBrandClient deviceBrandClient,
        IDeviceFactory deviceFactory,
        INvrStorageApiService nvrStorageApiService,
        INvrConnectedDevicesService nvrConnectedDevicesService,
        INvrNetworkSettingsService nvrNetworkSettingsService,
        IConnectionInfoProvider connectionInfoProvider,
        IRestoreDeviceInfoService restoreDeviceInfoService,
        IAcaClientWrapper acaClientWrapper,
        IFirmwareClientWrapper firmwareClientWrapper)
    {
        this.deviceBrandClient = deviceBrandClient;
        this.deviceFactory = deviceFactory;
        this.nvrStorageApiService = nvrStorageApiService;
        this.nvrConnectedDevicesService = nvrConnectedDevicesService;
        this.nvrNetworkSettingsService = nvrNetworkSettingsService;
        this.connectionInfoProvider = connectionInfoProvider;
        this.restoreDeviceInfoService = restoreDeviceInfoService;
        this.acaClientWrapper = acaClientWrapper;
        this.firmwareClientWrapper = firmwareClientWrapper;
        this.nvrSystemService = nvrSystemService;
    }

    /// <summary>
    /// Returns null only for the filtered VAPIX failures. Other exception types, including
    /// cancellation, propagate.
    /// </summary>
    public async Task<AddDeviceInfo?> TryGetNvrDeviceInfoAsync(SerialNumber serialNumber, NetworkCredential credentials, CancellationToken ct)
    {
        try
        {
            var device = deviceFactory.Create(serialNumber);
            // Awaited alone because IsRestoreNeededAsync and the firmware deployment lookup both
            // take the hardware ID.
            var hardwareId = await nvrSystemService.GetHardwareIdAsync(device, ct);

            var nvrFirmwareVersionTask = nvrSystemService.GetFirmwareVersionAsync(device, ct);
            var existingDevicesOnNvrTask = nvrStorageApiService.ListStorageDevicesAsync(device, ct);
            var connectedToSwitchTask = nvrConnectedDevicesService.GetDevicesAsync(device, ct);
            var capabilitiesTask = nvrSystemService.GetCapabilitiesAsync(device, ct);
            var connectionInfo = connectionInfoProvider.Create(serialNumber);
            // The brand page is asked for where the recorder is reached, its port included (the
            // authority leaves out the scheme's default port).
            var deviceBrandInfoTask = deviceBrandClient.GetBrandInfoAsync(connectionInfo.GetUrl().Authority, ct);
            var ipv6InfoTask = nvrNetworkSettingsService.GetIpv6InfoAsync(device, ct);
            var isRestoreNeededTask = restoreDeviceInfoService.IsRestoreNeededAsync(device, hardwareId, ct);
            var acaInfoTask = acaClientWrapper.SafeGetAcaInfoAsync(device, ct);
            var ipv4InfoTask = nvrNetworkSettingsService.GetIpv4ConfigurationAsync(device, ct);

            // If any query fails, awaiting WhenAll rethrows the first failure, and the catch below
            // then sees it.
            await Task.WhenAll(nvrFirmwareVersionTask,
                existingDevicesOnNvrTask,
                connectedToSwitchTask,
                capabilitiesTask,
                deviceBrandInfoTask,
                ipv6InfoTask,
                isRestoreNeededTask,
                acaInfoTask,
                ipv4InfoTask);

            // Each task has already finished, so these awaits only unwrap the results.
            var nvrFirmwareVersion = await nvrFirmwareVersionTask;
            var existingDevicesOnNvr = await existingDevicesOnNvrTask;
            var connectedToSwitch = await connectedToSwitchTask;
            var nvrCapabilitiesInfo = await capabilitiesTask;
            var deviceBrandInfo = await deviceBrandInfoTask;
            var ipv6Info = await ipv6InfoTask;
            var isRestoreNeeded = await isRestoreNeededTask;
            var acaInfo = await acaInfoTask;
            var ipv4Info = await ipv4InfoTask;

            // Runs after the join because it needs the firmware version that was just read.
            var onlineNvrFirmwareDeployments = await firmwareClientWrapper.GetFirmwareDeploymentsAsync(
                nvrFirmwareVersion, hardwareId, ct);

            var accessibleNvrInfo = new BasicAccessibleNvrInfo(deviceBrandInfo.ProductShortName,
                device,
                ipv4Info,
                ipv6Info,
                nvrFirmwareVersion,
                hardwareId,
                nvrCapabilitiesInfo,
                existingDevicesOnNvr.ToList(),
                connectedToSwitch.ToList());

            return new AddDeviceInfo(connectionInfoProvider.Create(serialNumber),
                credentials,
                serialNumber,
                accessibleNvrInfo.FirmwareVersion,
                accessibleNvrInfo.HardwareId,
                accessibleNvrInfo.ModelName,
                ProductType.PritaRo,
                new WizardDeviceBuilders.WizardNvrBuilder(accessibleNvrInfo, onlineNvrFirmwareDeployments),
                isRestoreNeeded,
                acaInfo,
                onlineNvrFirmwareDeployments.LastOrDefault()?.Version);
        }
        catch (VapixException e) when (e is not InvalidCredentialsException and not UserSetupRequiredException)
        {
            Log.Warn($"Failed to retrieve information from {serialNumber}. {e}");
            return null;
        }
    }
}
