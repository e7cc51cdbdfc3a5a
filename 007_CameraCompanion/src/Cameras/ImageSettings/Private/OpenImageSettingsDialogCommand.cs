/*
 * Opens the image settings dialog for the currently selected camera, then reconfigures recordings
 * if a restart was requested while the dialog was open. Camera selection events and the selected
 * camera's configuration-status notifications set the two fields that CanExecute reads.
 * ExecuteAsync gathers device info, the parameter tree, group info, and PTZ, digital PTZ and
 * optics capabilities in parallel behind a progress dialog. It then shows the dialog and waits for
 * the settings applier. If restart notifications arrived, it reconfigures the camera and its
 * recorder, and finally it asks for a snapshot reload.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.Param.ParameterDefinitions;
using CameraCompanion.Cameras.CameraSnapshot;
using CameraCompanion.Cameras.FocusAndZoom;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Configuration;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Properties;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Wrappers.Vapix.Param;
using Common.Commands;
using Common.Mediating;
using JetBrains.Annotations;
using ErrorMessage_IErrorMessageService = CameraCompanion.Common.Service.Dialog.ErrorMessage.IErrorMessageService;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
  [SingleInstance]
  internal class OpenImageSettingsDialogCommand : AsyncCommandBase, IOpenImageSettingsDialogCommand
  {
    private readonly IImageSettingsParameterTreeRetriever imageSettingsParameterTreeRetriever;
    private readonly IViewService viewService;
    private readonly ErrorMessage_IErrorMessageService errorMessageService;
    private readonly IProgressService progressService;
    private readonly IConfigurationStatusService configurationStatusService;
    private readonly ICameraService cameraService;
    private readonly ICommandManagerService commandManagerService;
    private readonly IMediator mediator;
    private readonly IConfigurationService configurationService;
    private readonly IRestartRecordingsOperation restartRecordingsOperation;
    private readonly IGroupInfoService groupInfoService;
    private readonly IImageSettingsApplier<IParamClientWrapper> imageSettingsApplier;
    private readonly IDeviceInfoCache deviceInfoCache;
    private readonly IRefreshCameraOperation refreshCameraOperation;
    private readonly IRefreshDeviceOperation refreshDeviceOperation;
    private readonly ISelectedStorageService selectedStorageService;
    private readonly IPtzCapabilitiesCache ptzCapabilitiesCache;
    private readonly IOpticsService opticsService;
    private readonly IDigitalPtzService digitalPtzService;
    /// <summary>
    /// This factory builds a fresh dialog view model from the chosen camera and the gathered group
    /// parameters on each execution.
    /// </summary>
    private readonly Func<Camera, ImageSettingsGroupParameters, IImageSettingsDialogViewModel> imageSettingsDialogViewModelProvider;
    /// <summary>
    /// selectedCameraId and isConfigurable are the only state CanExecute reads;
    /// configurationStatusSubscription is replaced on every selection change.
    /// </summary>
    private CameraId selectedCameraId;
    private bool isConfigurable;
    private IDisposable configurationStatusSubscription;

    public override string TrackName { [UsedImplicitly] get; } = "Open image settings dialog command";

    public OpenImageSettingsDialogCommand(IImageSettingsParameterTreeRetriever imageSettingsParameterTreeRetriever,
                                          IViewService viewService,
                                          Func<Camera, ImageSettingsGroupParameters, IImageSettingsDialogViewModel> provider,
                                          IDeviceInfoCache deviceInfoCache,
                                          IConfigurationStatusService configurationStatusService,
                                          ICameraSelectionService cameraSelectionService,
                                          ICameraService cameraService,
                                          ICommandManagerService commandManagerService,
                                          IMediator mediator,
                                          IConfigurationService configurationService,
                                          IRestartRecordingsOperation restartRecordingsOperation,
                                          IImageSettingsApplier<IParamClientWrapper> imageSettingsApplier,
                                          IGroupInfoService groupInfoService,
                                          ErrorMessage_IErrorMessageService errorMessageService,
                                          IProgressService progressService,
                                          IRefreshCameraOperation refreshCameraOperation,
                                          IRefreshDeviceOperation refreshDeviceOperation,
                                          ISelectedStorageService selectedStorageService,
                                          IPtzCapabilitiesCache ptzCapabilitiesCache,
                                          IOpticsService opticsService,
                                          IDigitalPtzService digitalPtzService)
    {
      this.imageSettingsParameterTreeRetriever = imageSettingsParameterTreeRetriever;
      this.viewService = viewService;
      imageSettingsDialogViewModelProvider = provider;
      this.deviceInfoCache = deviceInfoCache;
      this.configurationStatusService = configurationStatusService;
      this.cameraService = cameraService;
      this.commandManagerService = commandManagerService;
      this.mediator = mediator;
      this.configurationService = configurationService;
      this.restartRecordingsOperation = restartRecordingsOperation;
      this.imageSettingsApplier = imageSettingsApplier;
      this.groupInfoService = groupInfoService;
      this.errorMessageService = errorMessageService;
      this.progressService = progressService;
      this.refreshCameraOperation = refreshCameraOperation;
      this.refreshDeviceOperation = refreshDeviceOperation;
      this.selectedStorageService = selectedStorageService;
      this.ptzCapabilitiesCache = ptzCapabilitiesCache;
      this.opticsService = opticsService;
      this.digitalPtzService = digitalPtzService;

      // Selection events drive CanExecute from construction onward.
      cameraSelectionService.SelectedCameraChanged.Subscribe(HandleCameraSelectionChanged);
    }

    public override bool CanExecute(object parameter = null)
    {
      // Both conditions must hold: a camera is selected, and its latest status notification said
      // it is configurable.
      return selectedCameraId != CameraId.None && isConfigurable;
    }

    public override async Task ExecuteAsync(object parameter = null)
    {
      // If the selected camera can no longer be found, execution ends quietly.
      if (!cameraService.TryGetCamera(selectedCameraId, out var selectedCamera))
      {
        return;
      }

      // All six lookups start here before any await, so they run concurrently.
      var deviceInfoTask = deviceInfoCache.GetDeviceInfoAsync(selectedCamera.SerialNumber);
      var parameterTreeTask = TryRetrieveParameterTreeAsync(selectedCamera);
      var groupInfoCacheTask = groupInfoService.GetGroupInfoCacheAsync(selectedCamera);
      var ptzCapabilitiesTask = ptzCapabilitiesCache.GetPtzCapabilitiesAsync(selectedCamera.Id);
      var digitalPtzCapabilitiesTask = digitalPtzService.GetDigitalPtzCapabilitiesAsync(selectedCamera, CancellationToken.None);
      var opticsSetupCapabilitiesTask = opticsService.GetOpticSetupCapabilitiesAsync(selectedCamera, CancellationToken.None);

      // Only five of the six tasks are passed to the progress dialog; the optics task is not
      // included and is awaited directly further down.
      var internalTasks = Task.WhenAll(deviceInfoTask, parameterTreeTask, groupInfoCacheTask, ptzCapabilitiesTask, digitalPtzCapabilitiesTask);
      await progressService.ShowProgressDialogAsync(internalTasks, Resources.ImageSettingsTitle, Resources.ImageSettingsProgressDescription);

      var parameterTree = await parameterTreeTask;
      // TryRetrieveParameterTreeAsync has already shown an error when the tree is null, so
      // execution simply stops and the other results are dropped.
      if (parameterTree is null)
      {
        return;
      }

      var deviceInfo = await deviceInfoTask;
      var groupInfoCache = await groupInfoCacheTask;
      var ptzCapabilities = await ptzCapabilitiesTask;
      var opticsSetupCapabilities = await opticsSetupCapabilitiesTask;
      var digitalPtzCapabilities = await digitalPtzCapabilitiesTask;

      var recordingsNeedToBeRestarted = false;
      // Every RecordingsNeedsRestartNotification published while the subscription is alive sets
      // this local flag; the using block disposes the subscription after the dialog and the
      // applier are done.
      var subscription = mediator.DataObservable<RecordingsNeedsRestartNotification>().Subscribe(_ => recordingsNeedToBeRestarted = true);
      Log.Info($"Control Event - Opening image settings dialog for {selectedCamera}");

      using (subscription)
      {
        // The dialog-open state is published before the dialog appears, and the closed state only
        // after pending settings are applied.
        mediator.NotifyNewData(new ImageSettingsDialogState(true));

        var groupParameters = new ImageSettingsGroupParameters(deviceInfo, selectedCamera, parameterTree, groupInfoCache, ptzCapabilities,
                                                               opticsSetupCapabilities, digitalPtzCapabilities);

        viewService.ShowDialog<ImageSettingsDialog>(imageSettingsDialogViewModelProvider.Invoke(selectedCamera, groupParameters));

        // Waiting here ensures that all applied settings, and any restart notifications they
        // cause, come before the closed state and before the flag is read.
        await imageSettingsApplier.WaitForSettingsToBeAppliedAsync();

        mediator.NotifyNewData(new ImageSettingsDialogState(false));
      }

      // The flag is read after the subscription is disposed, so later notifications no longer
      // affect it.
      if (recordingsNeedToBeRestarted)
      {
        // Because of ConfigureAwait(false), the rest of this method may continue off the original
        // synchronization context.
        await configurationService
              .ConfigureCameraAsync(selectedCamera, restartRecordingsOperation, refreshCameraOperation)
              .ConfigureAwait(false);

        // The camera's selected storage decides whether a recorder device also needs refreshing.
        if (TryGetAffectedRecorder(await selectedStorageService.GetSelectedStorageAsync(selectedCamera.Id), out var recorderSerial))
        {
          await configurationService.ConfigureDeviceAsync(recorderSerial, refreshDeviceOperation);
        }
      }

      // Every path except the two early returns ends by asking for the camera's snapshot to be
      // reloaded.
      mediator.NotifyNewData(new ReloadSnapshot(selectedCamera.Device));
    }

    /// <summary>
    /// StreamStorage always yields its NVR serial. NetworkShareStorage yields a serial only when
    /// TryGetNvrSerialNumber succeeds, and every other storage returns false.
    /// </summary>
    private static bool TryGetAffectedRecorder(IStorage storage, out global::Common.SerialNumber recorderSerial)
    {
      switch (storage)
      {
        case StreamStorage streamStorage:
          recorderSerial = streamStorage.NvrSerial;
          return true;

        case NetworkShareStorage networkShareStorage when networkShareStorage.TryGetNvrSerialNumber(out recorderSerial):
          return true;
      }

      // The null string is converted to the SerialNumber type so that the out parameter is
      // assigned on the false path.
      recorderSerial = (string)null;
      return false;
    }

    private async Task<ParameterTree> TryRetrieveParameterTreeAsync(Camera selectedCamera)
    {
      ParameterTree parameterTree = null;
      // The lambda writes into the captured local, so the tree only becomes visible once
      // ConfigureCameraAsync has run the operation.
      var command = new CameraOperation(async (camera, _) => parameterTree = await imageSettingsParameterTreeRetriever.RetrieveAsync(camera));

      // An empty delegate is passed as the second argument; only the retrieval operation does work
      // here.
      await configurationService.ConfigureCameraAsync(selectedCamera, _ => { }, command).ConfigureAwait(false);

      // Any outcome that leaves the tree unset shows an error message here, and the null return
      // signals the caller to stop.
      if (parameterTree is null)
      {
        errorMessageService.ShowErrorMessage(Resources.ImageSettingsTitle, Resources.CouldNotGetCameraConfiguration);
      }

      return parameterTree;
    }

    private void HandleCameraSelectionChanged(CameraId cameraId)
    {
      // The previous camera's status subscription is disposed before the field changes, and the
      // command is disabled until the new camera reports its status.
      UnregisterSubscriptions();
      selectedCameraId = cameraId;

      // With no camera selected, the command stays disabled and no status subscription exists.
      if (selectedCameraId == CameraId.None)
      {
        return;
      }

      // The filter reads selectedCameraId when each notification arrives. The subscription is
      // disposed before that field changes, so it only matches the camera it was created for.
      configurationStatusSubscription = configurationStatusService
                                        .CameraConfigurationStatusChanged
                                        .Where(n => n.CameraId == selectedCameraId)
                                        .Subscribe(HandleStatusChanged);
    }

    private void UnregisterSubscriptions()
    {
      configurationStatusSubscription?.Dispose();
      isConfigurable = false;
      // Asks the UI to query CanExecute again, so the reset to not configurable takes effect right
      // away.
      commandManagerService.InvalidateRequerySuggested();
    }

    private void HandleStatusChanged(CameraConfigurationStatusNotification status)
    {
      // The latest status notification for the selected camera decides configurability, and the UI
      // is asked to re-check CanExecute.
      isConfigurable = status.IsConfigurable;
      commandManagerService.InvalidateRequerySuggested();
    }
  }
}
