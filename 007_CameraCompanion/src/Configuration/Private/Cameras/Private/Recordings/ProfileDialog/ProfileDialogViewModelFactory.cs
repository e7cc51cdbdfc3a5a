/*
 * Builds the profile dialog view model for a camera and recording mode. It loads the camera's
 * record configurations and takes the one for the requested mode. The configuration for the other
 * mode supplies additional active schedule ids. It then reads device info and PIR support and
 * passes everything, as ProfileDialogParameters, to the injected provider delegate. A missing
 * configuration for either mode throws RepairableConfigurationException, which
 * ProfileDialogService catches and reports.
 */
namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Profiles;
using Telvonex.Core.Logging;
using global::Common;

internal class ProfileDialogViewModelFactory : IProfileDialogViewModelFactory
{
    private readonly IDeviceInfoCache deviceInfoCache;
    private readonly IDeviceCapabilitiesCache deviceCapabilitiesCache;
    private readonly IRecordConfigurationService recordConfigurationService;
    private readonly IProductTypeService productTypeService;
    private readonly Func<ProfileDialogParameters, IProfileDialogViewModel> profileDialogProvider;

    public ProfileDialogViewModelFactory(
        IDeviceInfoCache deviceInfoCache,
        IDeviceCapabilitiesCache deviceCapabilitiesCache,
        IRecordConfigurationService recordConfigurationService,
        IProductTypeService productTypeService,
        Func<ProfileDialogParameters, IProfileDialogViewModel> profileDialogProvider)
    {
        this.deviceInfoCache = deviceInfoCache;
        this.deviceCapabilitiesCache = deviceCapabilitiesCache;
        this.recordConfigurationService = recordConfigurationService;
        this.productTypeService = productTypeService;
        this.profileDialogProvider = profileDialogProvider;
    }

    public async Task<IProfileDialogViewModel?> TryCreateProfileDialogViewModelAsync(
        Camera camera,
        RecordingMode recordingMode)
    {
        var cameraRecordConfigurations =
            await this.recordConfigurationService.GetCameraRecordConfigurationsAsync(camera);

        // Motion mode takes the first configuration whose type is motion or custom; any other mode
        // takes the first Continuous configuration. With several matches, list order decides.
        var recordConfiguration =
            recordingMode == RecordingMode.Motion
                ? cameraRecordConfigurations.FirstOrDefault(
                    rc => rc.RecordingType.IsMotionOrCustomType())
                : cameraRecordConfigurations.FirstOrDefault(
                    rc => rc.RecordingType == RecordingType.Continuous);
        if (recordConfiguration is null)
        {
            throw new RepairableConfigurationException("Action rule is missing");
        }

        // The opposite mode's configuration is required too, even though only its active schedule
        // ids are used.
        var additionalScheduleRecordConfig =
            recordingMode == RecordingMode.Motion
                ? cameraRecordConfigurations.FirstOrDefault(
                    rc => rc.RecordingType == RecordingType.Continuous)
                : cameraRecordConfigurations.FirstOrDefault(
                    rc => rc.RecordingType.IsMotionOrCustomType());

        if (additionalScheduleRecordConfig is null)
        {
            throw new RepairableConfigurationException("Action rule is missing");
        }

        // Null active schedule ids from the other configuration become an empty sequence.
        IEnumerable<string> additionalActiveScheduleIds =
            additionalScheduleRecordConfig.ActiveScheduleIds ?? Enumerable.Empty<string>();

        var deviceInfo = await this.deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber);

        // PIR support is looked up by the record configuration's serial number, which need not
        // equal the camera's; the view model also receives that serial number.
        var hasPirSupport = await this.HasStorageConfigurationPirSupportAsync(recordConfiguration.SerialNumber);

        IProfileDialogViewModel profileDialogViewModel =
            this.profileDialogProvider(new ProfileDialogParameters(
                recordConfiguration.SerialNumber,
                camera,
                hasPirSupport,
                recordConfiguration.ActiveScheduleIds,
                recordConfiguration.Schedules,
                recordConfiguration.RecordingType,
                recordConfiguration.StreamProfile,
                additionalActiveScheduleIds,
                recordConfiguration.IsEnabled,
                deviceInfo.IsMultiplePortDevice));

        Log.Info($"ControlEvent - Opening {recordConfiguration.RecordingType} profile dialog for {camera}");
        return profileDialogViewModel;
    }

    /// <summary>
    /// Returns PIR support from the cached device capabilities for the serial number.
    /// </summary>
    private async Task<bool> HasStorageConfigurationPirSupportAsync(SerialNumber serialNumber)
    {
        // NVRs does not support PIR configuration
        if (this.productTypeService.Get(serialNumber) == ProductType.PritaRo)
        {
            return false;
        }

        var deviceCapabilities = await this.deviceCapabilitiesCache.GetDeviceCapabilitiesAsync(serialNumber);

        return deviceCapabilities.HasPirSupport;
    }
}
