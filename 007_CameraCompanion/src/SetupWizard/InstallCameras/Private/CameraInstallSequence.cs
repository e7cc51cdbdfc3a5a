/*
 * Runs the per-camera part of the setup wizard and pushes settings to one camera in a fixed order.
 * Device-wide steps run first: video source count, tilt, capture frequency, HDMI capture mode,
 * initial web GUI parameters, ACAPs and PTZ. Then, for each video source, it installs audio,
 * stream profile, storage, notifications with schedules, and overlays. After auto-format it
 * records which serial numbers supply live video and recordings. One execution timer feeds a
 * telemetry record that is sent once at the end, and mediator notifications report progress. A
 * separate critical step creates video sources through the devices and video source client
 * wrappers and reports failure as false instead of throwing.
 */
using NorraRia;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Devices;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Cameras.VideoSourceCount;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.Configuration;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices.Storage.SDCard;
using CameraCompanion.Devices.Storage.SDCard.Private;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.SetupWizard.InstallCameras.Private.Notifications;
using CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements;
using CameraCompanion.Sites;
using CameraCompanion.Telemetry;
using CameraCompanion.Wrappers.Connect.Devices;
using CameraCompanion.Wrappers.Connect.VideoSource;
using Common;
using Common.ExecutionTime;
using Common.Mediating;
using Common.Telemetry;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CreateVideoSourceParameters = CameraCompanion.Wrappers.Connect.VideoSource.CreateVideoSourceParameters;

namespace CameraCompanion.SetupWizard.InstallCameras.Private;

/// <summary>
/// Installs one wizard camera by calling the injected installation services in sequence; it keeps
/// no state of its own between calls apart from those services.
/// </summary>
internal class CameraInstallSequence : ICameraInstallSequence
{
    private readonly IHdmiCaptureModeInstallation hdmiCaptureModeInstallation;
    private readonly ICaptureFrequencyInstallation captureFrequencyInstallation;
    private readonly IAudioInstallation audioInstallation;
    private readonly IInitialWebGuiParametersInstallation initialWebGuiParametersInstallation;
    private readonly ITiltOrientationInstallation tiltOrientationInstallation;
    private readonly IAcapInstallationService acapInstallationService;
    private readonly IScheduleInstallation scheduleInstallation;
    private readonly IStreamProfileInstallation streamProfileInstallation;
    private readonly IStorageInstallation storageInstallation;
    /// <summary>
    /// Factory, not a shared timer: each run of the install sequence asks it for a fresh timer and
    /// disposes that timer when the run ends.
    /// </summary>
    private readonly Func<IExecutionTimer> executionTimerProvider;
    private readonly IVideoSourceCountService videoSourceCountService;
    private readonly IVideoSourceProviderService videoSourceProviderService;
    private readonly IRecordedVideoProviderService recordedVideoProviderService;
    private readonly IDoorStationNotificationInstaller doorStationNotificationInstaller;
    private readonly ISDCardAutoFormatService sdCardAutoFormatService;
    private readonly IPtzParametersInstallationService ptzParametersInstallationService;
    private readonly IMediator mediator;
    private readonly ISupportedSdCardService supportedSdCardService;
    private readonly IOverlayParameterInstallationService overlayParameterInstallationService;
    private readonly IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting;
    private readonly IVideoSourceClientWrapper videoSourceClientWrapper;
    private readonly IDevicesClientWrapper devicesClientWrapper;

    /// <summary>
    /// Only stores the injected services, so building the sequence does not touch the device; the
    /// assignment order differs from the parameter order but has no effect.
    /// </summary>
    public CameraInstallSequence(
        IHdmiCaptureModeInstallation hdmiCaptureModeInstallation,
        ICaptureFrequencyInstallation captureFrequencyInstallation,
        IAudioInstallation audioInstallation,
        IInitialWebGuiParametersInstallation initialWebGuiParametersInstallation,
        IAcapInstallationService acapInstallationService,
        ITiltOrientationInstallation tiltOrientationInstallation,
        IScheduleInstallation scheduleInstallation,
        IStreamProfileInstallation streamProfileInstallation,
        IStorageInstallation storageInstallation,
        Func<IExecutionTimer> executionTimerProvider,
        IVideoSourceCountService videoSourceCountService,
        IRecordedVideoProviderService recordedVideoProviderService,
        IVideoSourceProviderService videoSourceProviderService,
        IDoorStationNotificationInstaller doorStationNotificationInstaller,
        IMediator mediator,
        ISDCardAutoFormatService sdCardAutoFormatService,
        IPtzParametersInstallationService ptzParametersInstallationService,
        ISupportedSdCardService supportedSdCardService,
        IOverlayParameterInstallationService overlayParameterInstallationService,
        IVideoSourceInventoryEnabledSetting videoSourceInventoryEnabledSetting,
        IVideoSourceClientWrapper videoSourceClientWrapper,
        IDevicesClientWrapper devicesClientWrapper
    )
    {
        this.hdmiCaptureModeInstallation = hdmiCaptureModeInstallation;
        this.captureFrequencyInstallation = captureFrequencyInstallation;
        this.audioInstallation = audioInstallation;
        this.initialWebGuiParametersInstallation = initialWebGuiParametersInstallation;
        this.tiltOrientationInstallation = tiltOrientationInstallation;
        this.scheduleInstallation = scheduleInstallation;
        this.streamProfileInstallation = streamProfileInstallation;
        this.storageInstallation = storageInstallation;
        this.executionTimerProvider = executionTimerProvider;
        this.acapInstallationService = acapInstallationService;
        this.videoSourceCountService = videoSourceCountService;
        this.videoSourceProviderService = videoSourceProviderService;
        this.recordedVideoProviderService = recordedVideoProviderService;
        this.doorStationNotificationInstaller = doorStationNotificationInstaller;
        this.sdCardAutoFormatService = sdCardAutoFormatService;
        this.ptzParametersInstallationService = ptzParametersInstallationService;
        this.mediator = mediator;
        this.supportedSdCardService = supportedSdCardService;
        this.overlayParameterInstallationService = overlayParameterInstallationService;
        this.videoSourceInventoryEnabledSetting = videoSourceInventoryEnabledSetting;
        this.videoSourceClientWrapper = videoSourceClientWrapper;
        this.devicesClientWrapper = devicesClientWrapper;
    }

    /// <summary>
    /// Every step is awaited one after another, so a step that throws stops the run: later steps,
    /// the telemetry event and the completion notification are then skipped.
    /// </summary>
    public async Task SetupSequenceAsync(Site site, WizardCamera camera, CancellationToken ct)
    {
        Parameter.RequiresNotNull(camera);

        // Log entries written during this run share one logging context, which is closed when the
        // block ends.
        using (var _ = Log.CreateDisposableContext())
        {
            Log.Info("Starting install sequence for: {0}", camera);

            // The serial number is anonymized before it goes into telemetry; every later step adds
            // its timing to this same record.
            var trackData = TrackData.Create()
                .AnonymizeAndAddSerialNumber(camera.SerialNumber);

            // Each reading below takes the timer's elapsed value right after a step, so the
            // recorded times follow the order of the awaited calls.
            using var timer = executionTimerProvider();

            // Read once and passed to both the tilt step and the HDMI capture mode step, so both
            // use the same orientation.
            var tiltOrientation = camera.TiltOrientation;

            NotifyInstallationProgressForDevice(camera, DeviceInstallationStatus.SettingParameters);

            // The source count is stored before any per-source step; the loop below and the video
            // source creation also read camera.VideoSourceCount.
            await videoSourceCountService.AddOrUpdateAsync(camera.SerialNumber, camera.VideoSourceCount, ct);
            trackData.AddVideoSourceCountInstallationTime(timer.GetElapsed());

            await tiltOrientationInstallation.SetTiltOrientationAsync(camera, tiltOrientation, ct);
            trackData.AddTiltInstallationTime(timer.GetElapsed());

            await captureFrequencyInstallation.InstallCaptureFrequencyAsync(camera, ct);
            trackData.AddFrequencyInstallationTime(timer.GetElapsed());

            await hdmiCaptureModeInstallation.SetHdmiCaptureModeIfSupportedAsync(camera, tiltOrientation, 0, ct);
            trackData.AddHdmiCaptureModeTime(timer.GetElapsed());

            await initialWebGuiParametersInstallation.SetParametersAsync(camera, ct);
            trackData.AddInitialWebGuiInstallationTime(timer.GetElapsed());

            await acapInstallationService.InstallAcapsAsync(camera, camera.DeviceCapabilities, ct);
            trackData.AddAcapInstallationTime(timer.GetElapsed());

            await ptzParametersInstallationService.SetParametersAsync(camera, ct);
            trackData.AddPtzInstallation(timer.GetElapsed());

            // Indexes run from 0 to VideoSourceCount minus 1, for example 0 and 1 for a two-source
            // camera, and each timing is tagged with its index; a count of zero skips every
            // per-source step.
            for (uint i = 0; i < camera.VideoSourceCount; i++)
            {
                await audioInstallation.InstallAudioAsync(camera, i, camera.ProductType, ct);
                trackData.AddAudioInstallationTime(timer.GetElapsed(), i);

                await streamProfileInstallation.InstallAsync(camera.ToCamera(i), camera.ProductType, ct);
                trackData.AddStreamProfileInstallationTime(timer.GetElapsed(), i);

                // ConfigureAwait(false) means the rest of this method may continue without the
                // captured synchronization context, including later loop iterations.
                await storageInstallation.InstallAsync(
                    camera.ToCamera(i),
                    camera.ProductType,
                    camera.StorageInformationProvider.Get(i),
                    camera.DeviceCapabilities,
                    camera.ModelName,
                    ct)
                    .ConfigureAwait(
                        continueOnCapturedContext: false);
                // Storage information is read again after installation and used only to classify
                // the storage type for telemetry.
                var storageInfo = camera.StorageInformationProvider.Get(i);

                // The storage type lookup may query the SD card type on the device, so it is
                // awaited before the storage time is taken.
                trackData.AddStorageType(await GetStorageTypeAsync(camera.ToCamera(i), storageInfo), (int)i);
                trackData.AddStorageInstallationTime(timer.GetElapsed(), i);

                // Notifications work on the whole device with a source index rather than on the
                // per-source camera, so progress messages carry that index.
                await SetupNotificationsAsync(camera.ToDevice(), camera.ProductType, i, ct);

                await overlayParameterInstallationService.SetParametersAsync(camera.ToCamera(i), i, ct);
                trackData.AddOverlayInstallationTime(timer.GetElapsed(), i);
            }

            // Runs once per camera after all sources are done, not once per source.
            await sdCardAutoFormatService.SetAutoFormatAsync(camera, camera.ProductType, ct);

            // Both values default to the camera's own serial number, which is what the provider
            // services get unless the first source records to stream storage.
            var serialNumber = (string)camera.SerialNumber;
            var recordingOriginatesFrom = (string)camera.SerialNumber;

            // Only source 0 is checked. With stream storage, recordings always come from the NVR,
            // while live video comes from the NVR only for mini camera hardware; a camera of other
            // hardware keeps its own serial for video but uses the NVR serial for recordings.
            if (camera.StorageInformationProvider.Get(0) is StreamStorageInfo nvrStreamStorageInfo)
            {
                serialNumber = (string)(HardwareSupport.IsMiniCamera(camera.HardwareId)
                    ? nvrStreamStorageInfo.NvrSerialNumber
                    : camera.SerialNumber);
                recordingOriginatesFrom = (string)nvrStreamStorageInfo.NvrSerialNumber;
            }

            // Registers, keyed by the camera's serial number, which device provides live video and
            // which provides recorded video.
            await videoSourceProviderService.AddOrUpdateAsync(camera.SerialNumber, (SerialNumber)serialNumber, ct);
            await recordedVideoProviderService.AddOrUpdateAsync(camera.SerialNumber, (SerialNumber)recordingOriginatesFrom, ct);

            // This reading is taken after auto-format and provider registration, so it covers
            // those steps too.
            trackData.AddSetupNotificationsTime(timer.GetElapsed());
            trackData.AddTotalInstallationTime(timer.GetTotalTime());
            trackData.AddCameraModelName(camera.ModelName);
            trackData.AddWizardFirmwareVersion(camera.FirmwareVersion);

            // The telemetry event and the completed notification are reached only when every
            // earlier step finished without throwing.
            Track.Event(TelemetryCategory.Wizard, TelemetryLabel.DeviceInstallationCompleted, trackData);
            NotifyInstallationProgressForDevice(camera, DeviceInstallationStatus.CompletedInstallation);

            Log.Info($"Install sequence completed for: {camera}.");
        }
    }

    /// <summary>
    /// The critical step consists only of creating the video sources; its boolean result comes
    /// straight from that method.
    /// </summary>
    public Task<bool> TryCriticalSetupSequenceAsync(
        Site site,
        WizardCamera camera,
        CancellationToken ct
    ) => TryCreateVideoSourceAsync(site, camera, ct);

    /// <summary>
    /// Door stations get call notifications first; a failure there is reported as an error
    /// notification and a warning but does not stop the run, and schedules are set up for every
    /// product type.
    /// </summary>
    private async Task SetupNotificationsAsync(Device device, ProductType productType, uint videoSourceIndex, CancellationToken ct)
    {
        if (productType == ProductType.DoorStation)
        {
            NotifyInstallationProgressForDevice(device, videoSourceIndex, DeviceInstallationStatus.SettingUpCallSchedule);

            if (!await doorStationNotificationInstaller.SetupAsync(device, ct))
            {
                NotifyInstallationProgressForDevice(device, videoSourceIndex, DeviceInstallationStatus.FailedToSetUpDoorStationNotifications, StatusType.Error);
                Log.Warn($"Could not add Door station topics for device {device.SerialNumber}.");
            }
        }

        await scheduleInstallation.SetupSchedulesAsync(device, videoSourceIndex, ct);
    }

    /// <summary>
    /// Maps storage information to the telemetry label for one source: null, failed and
    /// unconfigured storage all count as "No storage", and any type not listed becomes
    /// "Unavailable".
    /// </summary>
    private async Task<string> GetStorageTypeAsync(Cameras.Camera camera, IStorageInformation storageInformation)
    {
        switch (storageInformation)
        {
            case null:
                return "No storage";
            case SdCardStorageInformation sdCard:
                // CancellationToken.None is passed, so this lookup cannot be cancelled through the
                // install's token.
                var sdCardType = await supportedSdCardService.GetSdCardTypeAsync(camera.Device, sdCard.DiskId, CancellationToken.None);

                return sdCardType switch
                {
                    SdCardType.TelvonexSdCard => "Telvonex SD card",
                    SdCardType.ThirdPartySdCard => "Third party SD card",
                    _ => "Unknown SD card"
                };
            // NVR device storage and network shares share one label, so telemetry cannot tell them
            // apart.
            case NvrDeviceStorageInfo:
            case NetworkShareStorageInformation:
                return "Network share";
            case StreamStorageInfo:
                return "Stream storage";
            case FailedStorageInfo:
            case UnconfiguredStorageInformation:
                return "No storage";
            default:
                return "Unavailable";
        }
    }

    /// <summary>
    /// Progress message for the device as a whole; StatusType defaults to Trace unless a caller
    /// passes another type, as the door station failure path does with Error.
    /// </summary>
    private void NotifyInstallationProgressForDevice(
        Device device,
        DeviceInstallationStatus status,
        StatusType statusType = StatusType.Trace
    ) => mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));

    /// <summary>
    /// Same as the overload above but tags the message with a video source index, so per-source
    /// steps can be told apart.
    /// </summary>
    private void NotifyInstallationProgressForDevice(
        Device device,
        uint source,
        DeviceInstallationStatus status,
        StatusType statusType = StatusType.Trace
    ) => mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType, source: source));

    /// <summary>
    /// Returns true when the setting is off, so a disabled feature counts as success. It returns
    /// false when the device lookup fails or when any video source request returns false.
    /// </summary>
    private async Task<bool> TryCreateVideoSourceAsync(Site site, WizardCamera camera, CancellationToken ct)
    {
        if (!videoSourceInventoryEnabledSetting.Value)
        {
            Log.Debug("Feature toggle not enabled. Set VideoSourceInventoryEnabledSetting to true in settings to enable it.");
            return true;
        }

        // The device id from this lookup is needed by every video source request, so nothing is
        // created when it fails.
        var getDeviceResult = await devicesClientWrapper.GetDeviceAsync(camera.SerialNumber, ct);

        if (!getDeviceResult.TryGetResult(out NorraRiaDeviceInfo deviceInfo))
        {
            Log.Warn("Unable to get device information from Connect.");
            return false;
        }

        // All sources are created or updated at once with Task.WhenAll. Names get a one-based
        // suffix only when there are several sources: a camera named "Lobby" with two sources
        // gives "Lobby - 1" for index 0 and "Lobby - 2" for index 1, while a single source keeps
        // "Lobby". Zero sources give an empty result, which returns true.
        var results = await Task.WhenAll(
            Enumerable.Range(0, (int)camera.VideoSourceCount)
                .Select(index =>
                    (name: (int)camera.VideoSourceCount > 1 ? $"{camera.Name} - {index + 1}" : camera.Name, index))
                .ToArray()
                .Select(
                    data => videoSourceClientWrapper.CreateOrUpdateVideoSourceAsync(
                        new CreateVideoSourceParameters(data.name, new ResourceGroupArn(site.OrganizationId, site.Id), deviceInfo.Id, data.index), ct
                    )
                )
        );

        // A single false result fails the whole step, even when the other requests succeeded.
        if (results.Any(result => !result))
        {
            Log.Warn("Unable to create a video source.");
            return false;
        }

        return true;
    }
}
