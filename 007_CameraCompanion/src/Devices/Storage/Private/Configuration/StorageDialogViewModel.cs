/*
 * Backs the storage selection dialog for one camera. On load it reads the camera's current
 * storage, sets the retention days from its cleanup age and asks every storage control factory at
 * once for a view model; the non-null results become the choices. The retention value is held as a
 * validated string, with an integer view parsed in the current culture. On OK it checks that the
 * selected storage is available and that the device holding the recordings is not in maintenance,
 * then lets the selected control finish configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr;
using CameraCompanion.Devices.Storage.Private.Configuration.SDCard;
using CameraCompanion.Recordings.RecordedVideoProvider;
using Common;
using Common.Help;
using Common.Telemetering;

namespace CameraCompanion.Devices.Storage.Private.Configuration;

internal class StorageDialogViewModel : HelpEnabledDialogViewModelBase, IStorageDialogViewModel
{
    /// <summary>
    /// Lower bound of the day range check registered in OnLoadedAsync; the upper bound is
    /// MaxNumberOfDaysAllowed.
    /// </summary>
    private const int MinNumberOfDaysAllowedValue = 1;
    /// <summary>
    /// Day count used before load, and again when max storage is switched off while the days sit at
    /// the maximum.
    /// </summary>
    private const int DefaultMaxDays = 30;
    private readonly Camera camera;
    private readonly IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>> storageConfigurations;
    private readonly IHelpService helpService;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IProductTypeService productTypeService;
    private readonly IEnumerable<IStorageControlFactory> storageControlFactories;
    private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
    private readonly IMaintenanceStatusService maintenanceStatusService;
    private readonly IRecordedVideoProviderService recordedVideoProviderService;
    private readonly IViewService viewService;

    public StorageDialogViewModel(
        Camera camera,
        IImmutableDictionary<StorageConfiguration, IImmutableList<Camera>> storageConfigurations,
        IHelpService helpService,
        ISelectedStorageService selectedStorageService,
        IProductTypeService productTypeService,
        IEnumerable<IStorageControlFactory> storageControlFactories,
        INvrCapabilitiesCache nvrCapabilitiesCache,
        IMaintenanceStatusService maintenanceStatusService,
        IRecordedVideoProviderService recordedVideoProviderService,
        IViewService viewService)
        : base(HelpId.StorageDialog, helpService)
    {
        Parameter.RequiresNotNull(camera);
        
        this.camera = camera;
        this.storageConfigurations = storageConfigurations;
        this.helpService = helpService;
        this.selectedStorageService = selectedStorageService;
        this.storageControlFactories = storageControlFactories;
        this.productTypeService = productTypeService;
        this.nvrCapabilitiesCache = nvrCapabilitiesCache;
        this.maintenanceStatusService = maintenanceStatusService;
        this.recordedVideoProviderService = recordedVideoProviderService;
        this.viewService = viewService;

        // Goes through the string property, so the bound text starts as 30 until OnLoadedAsync
        // replaces it.
        NumberOfDaysToStore = DefaultMaxDays;
    }

    public int NumberOfDaysToStore
    {
        // int.Parse throws if the bound text is not a whole number, for example empty input.
        get => int.Parse(NumberOfDaysToStoreString, System.Globalization.CultureInfo.CurrentCulture);
        set => NumberOfDaysToStoreString = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// Text bound to the input field; the range check registered in OnLoadedAsync validates this
    /// property, not the integer one.
    /// </summary>
    public string NumberOfDaysToStoreString
    {
        get => Get<string>();
        set => Set(value);
    }

    public string KeepRecordingsMessage => Properties.Resources.StorageDialogViewModel_DaysToKeep;

    /// <summary>
    /// 7000 also marks "use maximum storage": a loaded cleanup age equal to it turns
    /// IsUsingMaxStorage on.
    /// </summary>
    public int MaxNumberOfDaysAllowed => 7000;

    public int MinNumberOfDaysAllowed => MinNumberOfDaysAllowedValue;

    public bool IsUsingMaxStorage
    {
        get => Get<bool>();
        set
        {
            // Switching max storage off while the days equal 7000 resets them to 30, so the field
            // does not keep showing the marker value. The reset comes before Set, so both changes
            // are in place when all properties are notified.
            if (value == false && NumberOfDaysToStore == MaxNumberOfDaysAllowed)
            {
                NumberOfDaysToStore = DefaultMaxDays;
            }

            Set(value);

            NotifyAllPropertiesChanged();
        }
    }

    public IStorageControlViewModel SelectedStorageControlViewModel
    {
        get => Get<IStorageControlViewModel>();
        set
        {
            Set(value);
            // Refreshes every binding, since parts of the dialog depend on which storage control
            // is selected.
            NotifyAllPropertiesChanged();
        }
    }

    public ObservableCollection<IStorageControlViewModel> StorageControlViewModels
    {
        get => Get<ObservableCollection<IStorageControlViewModel>>();
        set => Set(value);
    }

    public override async Task OnLoadedAsync()
    {
        RegisterValidators(() => NumberOfDaysToStoreString, new NumberValidationRule(MinNumberOfDaysAllowed, MaxNumberOfDaysAllowed));

        IStorage currentStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

        // With no selected storage, or no cleanup age, the days default to 7000, which the next
        // line reads as max storage being on.
        NumberOfDaysToStore = currentStorage?.CleanupMaxAge ?? MaxNumberOfDaysAllowed;
        IsUsingMaxStorage = NumberOfDaysToStore == MaxNumberOfDaysAllowed;

        // Returns an empty collection when the recorder's capabilities cannot be read, and
        // SetSelectedStorageControlViewModel then leaves the selection null.
        StorageControlViewModels = await CreateStorageControlViewModelsAsync();
        SetSelectedStorageControlViewModel();

        NotifyAllPropertiesChanged();
    }

    protected override async Task<bool> OnOkAsync()
    {
        if (!await SelectedStorageControlViewModel.IsStorageAvailableAsync())
        {
            return false;
        }

        // Chooses whose maintenance state to check. For a network share it is the recorder's
        // serial number when the share has one, else the camera's own. For any other storage it is
        // the serial returned by the recorded video provider service for this camera.
        SerialNumber serialNumber;
        if (await selectedStorageService.GetSelectedStorageAsync(camera.Id) is NetworkShareStorage networkShareStorage)
        {
            if (!networkShareStorage.TryGetNvrSerialNumber(out serialNumber))
            {
                serialNumber = camera.SerialNumber;
            }
        }
        else
        {
            serialNumber = await recordedVideoProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);
        }

        // An empty or whitespace serial skips the maintenance check and goes straight to finishing
        // configuration.
        if (!string.IsNullOrWhiteSpace((string)serialNumber) && maintenanceStatusService.IsInMaintenance(serialNumber))
        {
            viewService.ShowMessageBoxWithTelemetry(Properties.Resources.StorageDialogViewModel_ConnectedStorageInMaintenance,
                Properties.Resources.StorageDialogViewModel_StorageInMaintenanceCaption, MessageBoxButton.OK, MessageBoxImage.Information,
                TelemetryResources.ConnectedStorageInMaintenance);

            // As with the availability check, returning false ends OK without finishing
            // configuration.
            return false;
        }

        return await SelectedStorageControlViewModel.FinishStorageConfigurationAsync();
    }

    private void SetSelectedStorageControlViewModel()
    {
        // Prefers the control whose storage is already in use, else the first one. With no
        // controls the selection becomes null.
        IStorageControlViewModel selectedStorageViewModel =
            StorageControlViewModels.FirstOrDefault(s => s.IsStorageUsed()) ?? StorageControlViewModels.FirstOrDefault();

        SelectedStorageControlViewModel = selectedStorageViewModel;
    }

    private async Task<ObservableCollection<IStorageControlViewModel>> CreateStorageControlViewModelsAsync()
    {
        // Reads the selected storage again, separately from the read in OnLoadedAsync.
        IStorage? currentStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

        // Only a stream storage, which names a recorder serial, can turn slot support on; any
        // other storage leaves it false.
        bool nvrSupportsSlots = false;
        if (currentStorage is StreamStorage streamStorage)
        {
            var nvrCapabilitiesInfo = await nvrCapabilitiesCache.TryGetAsync(
                streamStorage.NvrSerial);

            if (nvrCapabilitiesInfo == null)
            {
                Log.Warn($"Unable to retrieve basic device information for {streamStorage.NvrSerial}");
                // Returning an empty collection here gives the caller no storage choices at all.
                return new ObservableCollection<IStorageControlViewModel>();
            }

            nvrSupportsSlots = nvrCapabilitiesInfo.SupportsDiskCgi;
        }

        ProductType productType = productTypeService.Get(camera.SerialNumber);

        // The day callback reads the current values each time it runs. It returns 7000 while max
        // storage is on, so a control sees edits made after it was created.
        var parameters = new StorageControlParameters(
            camera,
            productType,
            currentStorage,
            () => OkCommand.Execute(true),
            storageConfigurations,
            OpenStorageTroubleshooting,
            () => IsUsingMaxStorage ? MaxNumberOfDaysAllowed : NumberOfDaysToStore,
            nvrSupportsSlots);

        // All factories run concurrently. Task.WhenAll keeps factory order, so the choices follow
        // the order in which the factories are enumerated, and null results are dropped.
        IEnumerable<Task<IStorageControlViewModel>> tasks = storageControlFactories.Select(f => f.TryCreateAsync(parameters));
        IStorageControlViewModel[] result = await Task.WhenAll(tasks);

        var comboboxItems = new ObservableCollection<IStorageControlViewModel>(result.Where(vm => vm != null));

        return comboboxItems;
    }

    /// <summary>
    /// Handed to each control as its troubleshooting callback.
    /// </summary>
    private void OpenStorageTroubleshooting()
    {
        Log.Info("ControlEvent - show storage troubleshooting");
        helpService.ShowHelp(HelpId.StorageTroubleshootingDialog);
    }
}
