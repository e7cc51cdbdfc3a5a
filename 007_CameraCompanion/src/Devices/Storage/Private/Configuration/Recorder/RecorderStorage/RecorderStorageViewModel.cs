/*
 * View model for picking a recorder (NVR) as a camera's storage. On load it builds one entry per
 * named recorder, marking each as valid or invalid with a reason, and preselects the recorder the
 * camera currently uses. Before finishing, IsStorageAvailableAsync rejects recorders that are in
 * maintenance or out of slots, with a message box for each case. FinishStorageConfigurationAsync
 * hands the selection to IRecorderStorageConfigurationService in the background.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices.Storage.Private.Configuration.Recorder.NetworkStorage;
using CameraCompanion.Properties;
using Common;
using Common.Net;
using Common.Telemetering;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
  internal sealed class RecorderStorageViewModel : ViewModelBase, IRecorderStorageViewModel, IStorageControlViewModel, IViewModelBase
  {
    private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
    private readonly INvrDevicesCache nvrDevicesCache;
    private readonly IViewService viewService;
    private readonly IRecorderStorageConfigurationService recorderStorageConfigurationService;
    private readonly IMaintenanceStatusService maintenanceStatusService;
    private readonly INvrService nvrService;
    private readonly INameService nameService;
    private readonly INvrIpv4Cache nvrIpv4Cache;
    private readonly IIpAddressCache ipAddressCache;
    private readonly Camera camera;
    private readonly LocalDeviceStorage localDeviceStorage;
    private readonly Func<int> getMaxNumberOfDays;

    public RecorderStorageViewModel(
      StorageControlParameters storageControlParameters,
      INvrCapabilitiesCache nvrCapabilitiesCache,
      INvrDevicesCache nvrDevicesCache,
      IViewService viewService,
      IRecorderStorageConfigurationService recorderStorageConfigurationService,
      IMaintenanceStatusService maintenanceStatusService,
      INvrService nvrService,
      INameService nameService,
      INvrIpv4Cache nvrIpv4Cache,
      IIpAddressCache ipAddressCache)
    {
      this.nvrCapabilitiesCache = nvrCapabilitiesCache;
      this.nvrDevicesCache = nvrDevicesCache;
      this.viewService = viewService;
      this.recorderStorageConfigurationService = recorderStorageConfigurationService;
      this.maintenanceStatusService = maintenanceStatusService;
      this.nvrService = nvrService;
      this.nameService = nameService;
      this.nvrIpv4Cache = nvrIpv4Cache;
      this.ipAddressCache = ipAddressCache;
      this.camera = storageControlParameters.Camera;
      this.NvrDevices = new ObservableCollection<StorageViewModel>();
      this.CurrentStorage = storageControlParameters.CurrentStorage;
      // Takes the first network-share configuration, or null when there is none; ShowQuota and the
      // network-share install path use it.
      this.CurrentStorageConfiguration = storageControlParameters.StorageConfigurations.Keys.FirstOrDefault<StorageConfiguration>((Func<StorageConfiguration, bool>) (k => k.IsNetworkShare));
      this.getMaxNumberOfDays = storageControlParameters.GetMaxNumberOfDays;
      this.IsSupportingDiskCgi = storageControlParameters.SupportsDiskCgi;
      // Stays null unless the camera currently records to its own local disk.
      this.localDeviceStorage = storageControlParameters.CurrentStorage as LocalDeviceStorage;
    }

    public bool IsSupportingDiskCgi { get; }

    /// <summary>
    /// The quota is shown only for recorders without disk CGI support whose network-share
    /// configuration has a disk.
    /// </summary>
    public bool ShowQuota => !this.IsSupportingDiskCgi && this.CurrentStorageConfiguration?.Disk != null;

    public string DisplayText => Resources.Storage_Recorder;

    public bool IsConfigurationOk => this.SelectedNvrDevice != null && this.SelectedNvrDevice.IsValidOption;

    public StorageConfiguration CurrentStorageConfiguration { get; }

    public ObservableCollection<StorageViewModel> NvrDevices { get; set; }

    public IStorage CurrentStorage { get; }

    public bool IsNvrStorage => this.CurrentStorage is NetworkShareStorage || this.CurrentStorage is StreamStorage;

    public StorageViewModel SelectedNvrDevice
    {
      get => this.Get<StorageViewModel>(nameof (SelectedNvrDevice));
      set
      {
        this.Set<StorageViewModel>(value, nameof (SelectedNvrDevice));
        // Raises change notifications for every property, so derived values such as
        // IsConfigurationOk refresh when the selection changes.
        this.NotifyAllPropertiesChanged();
      }
    }

    /// <summary>
    /// Returns false only when the current storage is the camera's local disk; null or recorder
    /// storage returns true.
    /// </summary>
    public bool IsStorageUsed() => this.localDeviceStorage == null;

    /// <summary>
    /// Starts the configuration without awaiting it and reports true at once, so the result does
    /// not reflect whether configuration succeeded. A recorder must already be selected, because
    /// SelectedNvrDevice is dereferenced.
    /// </summary>
    public Task<bool> FinishStorageConfigurationAsync()
    {
      this.recorderStorageConfigurationService.CleanUpAndConfigureStorageAsync(this.SelectedNvrDevice.SerialNumber, this.camera, this.CurrentStorageConfiguration, this.getMaxNumberOfDays(), this.CurrentStorage, CancellationToken.None).FailOnFaulted();
      return Task.FromResult<bool>(true);
    }

    public async Task<bool> IsStorageAvailableAsync()
    {
      SerialNumber nvrSerial = this.SelectedNvrDevice?.SerialNumber ?? SerialNumber.Empty;
      if (nvrSerial.IsEmpty)
        return false;
      if (this.maintenanceStatusService.IsInMaintenance(nvrSerial))
      {
        this.viewService.ShowMessageBoxWithTelemetry(Resources.StorageDialogViewModel_SelectedStorageInMaintenance, Resources.StorageDialogViewModel_StorageInMaintenanceCaption, MessageBoxButton.OK, MessageBoxImage.Information, TelemetryResources.SelectedStorage);
        return false;
      }
      NvrCapabilitiesInfo capabilitiesInfo = await this.nvrCapabilitiesCache.TryGetAsync(nvrSerial);
      int maxNumberOfDevices = capabilitiesInfo?.MaxDevices ?? 0;
      // Counts the recorder's devices other than this camera, matching MAC address to serial
      // number, against MaxDevices. With 8 slots, 8 other devices block the choice, while 7 others
      // plus this camera pass. Missing capabilities give a limit of 0, so the choice is always
      // refused.
      if ((await this.nvrDevicesCache.GetAsync((string) nvrSerial)).Count<NvrListedStorageDevice>((Func<NvrListedStorageDevice, bool>) (d => (SerialNumber) d.MacAddress != this.camera.SerialNumber)) >= maxNumberOfDevices)
      {
        this.viewService.ShowMessageBoxWithTelemetry(Resources.Storage_OutOfSlots, Resources.StorageConfiguration_Configuring, MessageBoxButton.OK, MessageBoxImage.Information, TelemetryResources.OutOfStorageSlots);
        return false;
      }
      return true;
    }

    public override async Task OnLoadedAsync()
    {
      // The collection is cleared and then replaced; the new instance reaches bindings through the
      // NotifyAllPropertiesChanged call below.
      this.NvrDevices.Clear();
      this.NvrDevices = await this.GetStorageViewModelsAsync(this.camera.Device) ?? new ObservableCollection<StorageViewModel>();
      SerialNumber recorderSerialNumber;
      StorageViewModel storageViewModel;
      switch (this.CurrentStorage)
      {
        case NetworkShareStorage networkShareStorage:
          // Single requires exactly one entry with the stored recorder serial and throws
          // otherwise. An unreadable serial leaves nothing selected.
          storageViewModel = networkShareStorage.TryGetNvrSerialNumber(out recorderSerialNumber) ? this.NvrDevices.Single<StorageViewModel>((Func<StorageViewModel, bool>) (s => s.SerialNumber == recorderSerialNumber)) : (StorageViewModel) null;
          break;
        case StreamStorage streamStorage:
          // Stream storage with a null recorder serial leaves nothing selected; otherwise exactly
          // one matching entry must exist.
          storageViewModel = streamStorage.NvrSerial != (SerialNumber) (string) null ? this.NvrDevices.Single<StorageViewModel>((Func<StorageViewModel, bool>) (s => s.SerialNumber == streamStorage.NvrSerial)) : (StorageViewModel) null;
          break;
        default:
          storageViewModel = (StorageViewModel) null;
          break;
      }
      this.SelectedNvrDevice = storageViewModel;
      this.NotifyAllPropertiesChanged();
      await base.OnLoadedAsync();
    }

    /// <summary>
    /// The device argument is the camera's device and is used only for its IP address in the subnet
    /// check. Recorders without a name are left out entirely.
    /// </summary>
    private async Task<ObservableCollection<StorageViewModel>> GetStorageViewModelsAsync(
      Device device)
    {
      ObservableCollection<StorageViewModel> viewModelList = new ObservableCollection<StorageViewModel>();
      foreach (Device nvrDevice in this.nvrService.Devices)
      {
        string name;
        if (this.nameService.TryGetName(nvrDevice.SerialNumber, out name))
        {
          NvrCapabilitiesInfo nvrCapabilitiesInfo = await this.nvrCapabilitiesCache.TryGetAsync(nvrDevice.SerialNumber);
          if (nvrCapabilitiesInfo == null)
          {
            // A recorder whose capabilities cannot be fetched stays listed but cannot be chosen.
            viewModelList.Add(StorageViewModel.CreateInvalid(nvrDevice.SerialNumber, name, Resources.StorageDialog_UnableToContactTheRecorder));
          }
          else
          {
            // The address checks apply only to recorders with disk CGI support; all others with
            // capabilities are valid.
            if (nvrCapabilitiesInfo.SupportsDiskCgi)
            {
              DeviceAddressInfo deviceAddressInfo = this.ipAddressCache.Get(device.SerialNumber);
              Ipv4Info ipv4Info = await this.nvrIpv4Cache.TryGetAsync(nvrDevice.SerialNumber);
              // A missing camera address, recorder address or subnet mask is reported as
              // unreachable, not as a subnet mismatch.
              if (deviceAddressInfo.Address == null || ipv4Info?.Address == null || ipv4Info.SubnetMask == null)
              {
                viewModelList.Add(StorageViewModel.CreateInvalid(nvrDevice.SerialNumber, name, Resources.StorageDialog_UnableToContactTheRecorder));
                continue;
              }
              // Camera and recorder must share one IPv4 subnet, tested with the recorder's mask.
              if (!NetworkUtilities.IsIpv4AddressesInSameSubnet(deviceAddressInfo.Address, ipv4Info.Address, ipv4Info.SubnetMask))
              {
                viewModelList.Add(StorageViewModel.CreateInvalid(nvrDevice.SerialNumber, name, Resources.StorageDialog_CameraAndRecorderOnSameSubnet));
                continue;
              }
            }
            viewModelList.Add(StorageViewModel.CreateValid(nvrDevice.SerialNumber, name));
          }
        }
      }
      return viewModelList;
    }
  }
}
