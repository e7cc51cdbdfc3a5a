/*
 * Configures a camera to record on a selected recorder (NVR), cleans up its old storage when the
 * recorder changes, and reports the outcome to telemetry. CleanUpAndConfigureStorageAsync decides
 * whether the storage changes and picks stream storage or a network share, depending on whether
 * the recorder offers the "disk-management" API. It then queues chained configuration jobs for the
 * camera, the recorder and the camera's device. On the stream-storage path,
 * InstallStreamStorageIfRequiredAsync either updates retention or installs storage. After a new
 * install, UninstallIfTooManyDevicesAsync removes the camera's storage again if the recorder now
 * holds more devices than its capabilities allow.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage.CompanionStorageService;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.Devices.Storage.Private.Configuration.Recorder.NetworkStorage;
using CameraCompanion.Devices.Storage.Private.StorageResolver;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using Common;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Resources = CameraCompanion.Properties.Resources;

namespace CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage
{
  /// <summary>
  /// Runs the storage change as device operations through IConfigurationService, so the work
  /// happens in that service's jobs rather than inline.
  /// </summary>
  internal class RecorderStorageConfigurationService : IRecorderStorageConfigurationService
  {
    private readonly IConfigurationScope configurationScope;
    private readonly IChangeNetworkStorageService changeNetworkStorageService;
    private readonly IRefreshDeviceOperation refreshDeviceOperation;
    private readonly IConfigurationService configurationService;
    private readonly IStreamStorageService streamStorageService;
    private readonly ICleanUpStorageConfigurationService cleanUpStorageConfigurationService;
    private readonly IDeviceFactory deviceFactory;
    private readonly IApiService apiService;
    private readonly IDeviceService deviceService;
    private readonly INvrCapabilitiesCache nvrCapabilitiesCache;
    private readonly IStreamStorageResolver streamStorageResolver;
    private readonly IErrorMessageService errorMessageService;
    private readonly ICompanionStorageConfigurationService companionStorageConfigurationService;
    private readonly INvrStorageApiService nvrStorageApiService;

    public RecorderStorageConfigurationService(
      IConfigurationScope configurationScope,
      IChangeNetworkStorageService changeNetworkStorageService,
      IRefreshDeviceOperation refreshDeviceOperation,
      IConfigurationService configurationService,
      IStreamStorageService streamStorageService,
      ICleanUpStorageConfigurationService cleanUpStorageConfigurationService,
      IDeviceFactory deviceFactory,
      IApiService apiService,
      IDeviceService deviceService,
      INvrCapabilitiesCache nvrCapabilitiesCache,
      INvrStorageApiService nvrStorageApiService,
      IStreamStorageResolver streamStorageResolver,
      IErrorMessageService errorMessageService,
      ICompanionStorageConfigurationService companionStorageConfigurationService)
    {
      this.configurationScope = configurationScope;
      this.changeNetworkStorageService = changeNetworkStorageService;
      this.refreshDeviceOperation = refreshDeviceOperation;
      this.configurationService = configurationService;
      this.streamStorageService = streamStorageService;
      this.cleanUpStorageConfigurationService = cleanUpStorageConfigurationService;
      this.deviceFactory = deviceFactory;
      this.apiService = apiService;
      this.deviceService = deviceService;
      this.nvrCapabilitiesCache = nvrCapabilitiesCache;
      this.nvrStorageApiService = nvrStorageApiService;
      this.streamStorageResolver = streamStorageResolver;
      this.errorMessageService = errorMessageService;
      this.companionStorageConfigurationService = companionStorageConfigurationService;
    }

    /// <summary>
    /// Both serial numbers must be set; currentStorage may be null. The returned task completes
    /// only after all three configuration jobs have finished and telemetry has been sent.
    /// </summary>
    public async Task CleanUpAndConfigureStorageAsync(
      SerialNumber selectedNvrSerialNumber,
      Camera camera,
      StorageConfiguration currentStorageConfiguration,
      int maxNumberOfDays,
      IStorage currentStorage,
      CancellationToken ct)
    {
      Parameter.Requires(!selectedNvrSerialNumber.IsEmpty);
      Parameter.RequiresNotNull(camera);
      SerialNumber otherDevice = selectedNvrSerialNumber;
      // The recorder's scope is opened first and the camera's inside it, and both stay open until
      // telemetry is sent.
      using (this.configurationScope.Begin(otherDevice))
      {
        using (this.configurationScope.Begin(camera.SerialNumber))
        {
          bool isStorageChanged = false;
          // Any other storage type, including null, leaves isStorageChanged false, so no cleanup
          // runs for it.
          switch (currentStorage)
          {
            case StreamStorage streamStorage:
              isStorageChanged = streamStorage.NvrSerial != selectedNvrSerialNumber;
              break;
            case NetworkShareStorage networkShareStorage:
              // A network share counts as changed when its recorder serial cannot be read or
              // differs from the selected recorder.
              isStorageChanged = !networkShareStorage.TryGetNvrSerialNumber(out SerialNumber nvrSerialNumber) || !(nvrSerialNumber == selectedNvrSerialNumber);
              break;
            // Moving from the camera's own disk to a recorder always counts as a change, so the
            // local configuration is cleaned up.
            case LocalDeviceStorage _:
              isStorageChanged = true;
              break;
          }
          // When the storage is unchanged, a no-op operation keeps the camera's operation list the
          // same shape.
          DeviceOperation newCleanUpStorageOperation = isStorageChanged ? new DeviceOperation((Func<Device, CancellationToken, Task>) ((_, __) => this.cleanUpStorageConfigurationService.CleanUpAsync(camera, currentStorage, ct))) : new DeviceOperation((Func<Device, CancellationToken, Task>) ((_, __) => Task.CompletedTask));
          // A recorder with the "disk-management" API gets stream storage; otherwise the camera is
          // given a network share on that recorder.
          DeviceOperation storageOperation = await this.apiService.IsApiAvailableAsync(this.deviceFactory.Create(selectedNvrSerialNumber), "disk-management", ct) ? new DeviceOperation((Func<Device, CancellationToken, Task>) ((_, __) => this.InstallStreamStorageIfRequiredAsync((string) selectedNvrSerialNumber, camera, maxNumberOfDays, currentStorage, ct))) : new DeviceOperation((Func<Device, CancellationToken, Task>) ((_, __) => this.changeNetworkStorageService.InstallNetworkShareStorageAsync(camera, selectedNvrSerialNumber, currentStorageConfiguration, maxNumberOfDays, ct)));
          // The camera job runs cleanup, then storage setup, then a device refresh, in that order.
          Task<bool> cameraConfiguration = this.configurationService.ConfigureDeviceAsync(camera.SerialNumber, newCleanUpStorageOperation, (IDeviceOperation) storageOperation, (IDeviceOperation) this.refreshDeviceOperation);
          // The recorder job first waits for the camera job and only then refreshes, so the
          // refresh sees the new storage.
          Task<bool> nvrConfiguration = this.configurationService.ConfigureDeviceAsync(otherDevice, (IDeviceOperation) new WaitOperation((Func<Task>) (() => (Task) cameraConfiguration)), (IDeviceOperation) this.refreshDeviceOperation);
          // The camera's device job waits on the recorder job, which makes the three jobs finish
          // in the order camera, recorder, device.
          Task<bool> task = this.configurationService.ConfigureDeviceAsync(camera.Device.SerialNumber, (IDeviceOperation) new WaitOperation((Func<Task>) (() => (Task) nvrConfiguration)));
          await Task.WhenAll(cameraConfiguration, nvrConfiguration, task).ConfigureAwait(false);
          // Success is taken only from the camera job; the recorder and device job results are not
          // used.
          bool isSuccess = await cameraConfiguration.ConfigureAwait(false);
          // The companion refresh is not awaited, and any fault is handed to FailOnFaulted.
          this.companionStorageConfigurationService.RefreshConfigurationAsync(camera.SerialNumber, CancellationToken.None).FailOnFaulted();
          // The retention flag compares against the current storage's CleanupMaxAge, or 30 with no
          // storage: with no storage and 30 days it is false, with 7 days it is true. A null
          // current storage always counts as a storage change.
          StorageTelemetry.SendStorageChangedByStorageDialogTelemetry(isStorageChanged || currentStorage == null, maxNumberOfDays != (currentStorage?.CleanupMaxAge ?? 30), isSuccess, this.GetModel(camera.SerialNumber), (string) camera.SerialNumber, camera.VideoSourceIndex, this.GetModel(selectedNvrSerialNumber), (string) selectedNvrSerialNumber);
        }
      }
    }

    /// <summary>
    /// Returns "Unknown" when the device service does not know the serial number.
    /// </summary>
    private string GetModel(SerialNumber serialNumber) => !this.deviceService.TryGetDevice(serialNumber, out CompanionDevice device) ? "Unknown" : device.Model;

    /// <summary>
    /// On the same recorder, healthy storage only gets its retention updated, while unhealthy
    /// storage is installed again. A different recorder, or any non-stream storage, gets a fresh
    /// install followed by the device-count check.
    /// </summary>
    private async Task InstallStreamStorageIfRequiredAsync(
      string selectedNvrSerialNumber,
      Camera camera,
      int maxNumberOfDays,
      IStorage currentStorage,
      CancellationToken ct)
    {
      StreamStorage streamStorage = currentStorage as StreamStorage;
      if (streamStorage != null && streamStorage.NvrSerial == (SerialNumber) selectedNvrSerialNumber)
      {
        if (!streamStorage.IsOk)
        {
          await this.streamStorageService.InstallStorageAsync(camera.Device, streamStorage.NvrSerial, new int?(maxNumberOfDays), ct);
        }
        else
        {
          await this.streamStorageService.UpdateRetentionTimeAsync(camera.Device, streamStorage.NvrSerial, streamStorage.StorageId, new int?(maxNumberOfDays), ct);
        }
      }
      else
      {
        await this.streamStorageService.InstallStorageAsync(camera.Device, (SerialNumber) selectedNvrSerialNumber, new int?(maxNumberOfDays), ct);
        await this.UninstallIfTooManyDevicesAsync(camera, selectedNvrSerialNumber, ct);
      }
    }

    /// <summary>
    /// Removes the camera's storage again when the recorder lists more storage devices than its
    /// MaxDevices. With MaxDevices 8, a listing of 8 keeps the storage and a listing of 9 removes
    /// it.
    /// </summary>
    private async Task UninstallIfTooManyDevicesAsync(
      Camera camera,
      string selectedNvrSerialNumber,
      CancellationToken ct)
    {
      NvrCapabilitiesInfo nvrCapabilitiesInfo = await this.nvrCapabilitiesCache.TryGetAsync((SerialNumber) selectedNvrSerialNumber);
      // Without cached capabilities the limit is unknown, so nothing is removed.
      if (nvrCapabilitiesInfo == null)
        return;
      IStorage storage;
      try
      {
        if ((await this.nvrStorageApiService.ListStorageDevicesAsync(new Device((SerialNumber) selectedNvrSerialNumber), ct)).Count <= nvrCapabilitiesInfo.MaxDevices)
          return;
      }
      catch (VapixException ex)
      {
        // If the listing fails, the check is abandoned and the new storage stays.
        Log.Warn(FormattableStringFactory.Create("Failed to get storage devices for {0}. {1}", (object) selectedNvrSerialNumber, (object) ex));
        return;
      }
      Log.Warn(FormattableStringFactory.Create("Too many devices with storage on {0}. Removing storage for {1}.", (object) selectedNvrSerialNumber, (object) camera));
      // The storage to remove is looked up again through the resolver instead of reusing the
      // storage passed to the caller.
      storage = await this.streamStorageResolver.TryGetAsync(camera);
      try
      {
        await this.cleanUpStorageConfigurationService.CleanUpAsync(camera, storage, ct);
        // The user is shown the message only after cleanup succeeds; cleanup errors are just
        // logged.
        string errorContent = string.Format(CultureInfo.CurrentCulture, Resources.RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Content, (object) camera.SerialNumber);
        this.errorMessageService.ShowErrorMessage(Resources.RecorderStorageConfigurationService_TooManyDevicesOnRecorder_Title, errorContent, false);
      }
      catch (VapixException ex)
      {
        Log.Warn(FormattableStringFactory.Create("Error occured when cleaning up previous storage for {0}. {1}", (object) camera, (object) ex));
      }
      catch (DeviceDiskException ex)
      {
        Log.Warn(FormattableStringFactory.Create("Error occured when cleaning up previous storage for {0}. {1}", (object) camera, (object) ex));
      }
    }
  }
}
