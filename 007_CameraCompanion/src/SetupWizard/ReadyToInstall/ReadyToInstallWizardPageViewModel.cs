/*
 * Backs the ready-to-install wizard page. On activation it turns the configured wizard devices
 * into table rows and copies the site name, organization and offline state from the configuration
 * result. On moving forward it writes back whether offline mode should be enabled. The firmware
 * toggle writes the user's optional-upgrade choice onto each configured device and uses the table
 * rows to skip devices whose upgrade is required, so it depends on activation having filled the
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Wizard;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Storage;
using CameraCompanion.OfflineMode;
using CameraCompanion.SetupWizard;
using CameraCompanion.Sites;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.SetupWizard.ReadyToInstall;

internal sealed class ReadyToInstallWizardPageViewModel : WizardPageBase<SetupConfigurationResult>,
    IReadyToInstallWizardPageViewModel
{
    private readonly IHelpService helpService;
    private readonly ISiteService siteService;
    private readonly IOfflineSiteService offlineSiteService;

    private readonly Func<DeviceParameters, DeviceViewModel> deviceViewModelProvider;
    private readonly Func<CameraViewModelParameters, CameraViewModel> cameraProvider;
    private readonly Func<WizardNvr, DeviceParameters, NvrViewModel> nvrProvider;

    /// <summary>
    /// This flag is set only during activation and only to true. OnNavigateForward reads it when
    /// this is not the site wizard.
    /// </summary>
    private bool isOfflineModeEnabledOnCurrentSite;

    public ReadyToInstallWizardPageViewModel(
        bool isSiteWizard,
        Func<DeviceParameters, DeviceViewModel> deviceViewModelProvider,
        Func<CameraViewModelParameters, CameraViewModel> cameraProvider,
        Func<WizardNvr, DeviceParameters, NvrViewModel> nvrProvider,
        ISiteService siteService,
        IOfflineSiteService offlineSiteService,
        IHelpService helpService,
        IDispatcherService dispatcherService,
        IMediator mediator)
        : base(mediator)
    {
        this.deviceViewModelProvider = deviceViewModelProvider;
        this.cameraProvider = cameraProvider;
        this.nvrProvider = nvrProvider;
        this.siteService = siteService;
        this.offlineSiteService = offlineSiteService;
        this.helpService = helpService;

        IsSiteWizard = isSiteWizard;

        // The read-more command can run only while ShouldBeConfigured returns true.
        ReadMoreCommand = new RelayCommand(ExecuteReadMore, ShouldBeConfigured);
        ToggleFirmwareUpgradeCommand = new RelayCommand(ExecuteToggleFirmwareUpgrade);

        DeviceTableItems = new ConcurrentObservableCollection<DeviceViewModel>(dispatcherService);
        NextButtonText = Properties.Resources.Common_Install;

        // Both options start enabled until the user clears them on the page.
        UpgradeOptionalFirmware = true;
        OfflineModeEnabled = true;
    }

    public bool IsSiteWizard { get; }

    public override string PageTitle => Properties.Resources.WizardPage_ReadyToInstall_Title;

    public override HelpId HelpId => HelpId.WizardReadyToInstall;

    public bool OfflineModeEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string SiteName
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string Organization
    {
        get => Get<string>();
        private set => Set(value);
    }

    public bool IsOfflineSite
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool FirmwareUpgradeAvailable
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool UpgradeOptionalFirmware
    {
        get => Get<bool>();
        set => Set(value);
    }

    public IConcurrentObservableCollection<DeviceViewModel> DeviceTableItems
    {
        get => Get<IConcurrentObservableCollection<DeviceViewModel>>();
        private set => Set(value);
    }

    public ICommand ReadMoreCommand
    {
        get => Get<ICommand>();
        set => Set(value);
    }

    public ICommand ToggleFirmwareUpgradeCommand { get; }

    protected override async Task OnActivatedAsync(WizardDirection direction)
    {
        // Rows are built in a fixed order: cameras first, then NVRs, then every other device, each
        // through its own injected factory.
        var cameras = ConfigurationResult.WizardDevices
            .OfType<WizardCamera>()
            .ToList();

        var deviceViewModels = cameras
            .Select(c => cameraProvider(CreateCameraViewModelParameters(c)))
            .Cast<DeviceViewModel>()
            .ToList();

        var nvrs = ConfigurationResult.WizardDevices
            .OfType<WizardNvr>()
            .ToList();

        deviceViewModels.AddRange(nvrs.Select(wizardNvr =>
            nvrProvider(wizardNvr, new DeviceParameters(
                wizardNvr.ProductType,
                wizardNvr.SerialNumber,
                wizardNvr.Name,
                wizardNvr.ModelName,
                false,
                wizardNvr.FirmwareVersion,
                wizardNvr.FirmwareDeployments))));

        // Except removes the cameras and NVRs already handled, which leaves every other device
        // type. These devices are passed with pairing set to false.
        var otherDevices = ConfigurationResult.WizardDevices.Except(cameras).Except(nvrs).ToList();
        deviceViewModels.AddRange(otherDevices.Select(r =>
            deviceViewModelProvider(new DeviceParameters(
                r.ProductType,
                r.SerialNumber,
                r.Name,
                r.ModelName,
                false,
                r.FirmwareVersion,
                r.FirmwareDeployments))));

        // Clearing first makes a return to this page rebuild the table rather than append
        // duplicate rows.
        DeviceTableItems.Clear();
        DeviceTableItems.AddRange(deviceViewModels);

        SiteName = ConfigurationResult.SiteName;
        Organization = ConfigurationResult.Organization;
        IsOfflineSite = ConfigurationResult.ShouldEnableOfflineMode;

        // For example, with one camera that has an optional upgrade and one NVR with none, this is
        // true.
        FirmwareUpgradeAvailable = deviceViewModels.Any(d => d.HasAnyFirmwareUpgrade);

        // The flag stays false when there is no current site or when offline mode is off on it.
        if (siteService.TryGetCurrentSite(out var currentSite) &&
            await offlineSiteService.IsOfflineModeEnabledAsync(currentSite.Id))
        {
            isOfflineModeEnabledOnCurrentSite = true;
        }
    }

    protected override void OnNavigateForward()
    {
        // In the site wizard the user's checkbox decides. Otherwise the current site's setting is
        // carried over and OfflineModeEnabled is ignored.
        ConfigurationResult.ShouldEnableOfflineMode = IsSiteWizard
            ? OfflineModeEnabled
            : isOfflineModeEnabledOnCurrentSite;
    }

    private void ExecuteToggleFirmwareUpgrade()
    {
        foreach (var device in ConfigurationResult.WizardDevices)
        {
            // Single throws unless exactly one row has this serial number, so the table must hold
            // one row per device. Devices with a required upgrade keep their existing
            // SkipFirmwareUpgrade value.
            if (DeviceTableItems.Single(i => i.SerialNumber == device.SerialNumber).HasRequiredUpgrade)
            {
                continue;
            }

            // For example, clearing UpgradeOptionalFirmware sets SkipFirmwareUpgrade to true on
            // every device that has no required upgrade.
            device.SkipFirmwareUpgrade = !UpgradeOptionalFirmware;
        }
    }

    private void ExecuteReadMore()
    {
        helpService.ShowHelp(HelpId.FirmwareUpgradeInformation);
    }

    private bool ShouldBeConfigured()
    {
        var cameras = ConfigurationResult.WizardDevices.OfType<WizardCamera>();
        // This is true as soon as one camera's storage information is of the usable kind, and
        // false when there are no cameras.
        return cameras.Any(c => c.StorageInformationProvider.Get(0u) is UsableStorageInformation);
    }

    private static CameraViewModelParameters CreateCameraViewModelParameters(WizardCamera wizardCamera)
    {
        // The last argument is true when ContainsOnlySupportedSdCards is false. Cameras pass their
        // own RequirePairing value, while other device types pass false.
        return new CameraViewModelParameters(
            wizardCamera.ToCamera(0u),
            wizardCamera.StorageInformationProvider.Get(0u),
            new DeviceParameters(
                wizardCamera.ProductType,
                wizardCamera.SerialNumber,
                wizardCamera.Name,
                wizardCamera.ModelName,
                wizardCamera.RequirePairing,
                wizardCamera.FirmwareVersion,
                wizardCamera.FirmwareDeployments),
            !wizardCamera.ContainsOnlySupportedSdCards);
    }
}
