/*
 * Keeps the list of devices that can carry push-to-talk audio in live view: session speakers
 * arrive and leave through the speaker filter, and the selected live camera is put at the front
 * while its audio is enabled and transmission is supported. Camera changes and camera
 * configuration updates run one at a time under the async lock, and every list change goes through
 * RemoveItem, AddItem or InsertItem under the monitor lock. The SelectedDevice setter turns the
 * old device's microphone off before switching and remembers the last chosen speaker, so hiding
 * the camera can fall back to it. Push-to-talk key presses go to the selected device's toggle
 * command.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.ConfigurationTasks;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.LiveView.Private.AudioTransmission;
using CameraCompanion.Media.Audio.Configuration;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;
using Common.Telemetry;
using TelemetryTrackData = Common.Telemetry.TrackData;
using Telvonex.Core.Logging;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

[SingleInstance]
internal class AudioDevicesViewModel : ViewModelBase, IAutoStartedPlugin, IDisposable
{
  private readonly IAudioConfigurationService audioConfigurationService;
  private readonly IMicrophoneChecker microphoneChecker;
  private readonly IIsAudioTransmissionSupportedCache isAudioTransmissionSupportedCache;
  private readonly Func<MicrophoneViewModelParameters, MicrophoneViewModel> microphoneViewModelProvider;
  /// <summary>
  /// The camera now shown in live view; the configuration-status filter reads it to decide which
  /// status notifications matter.
  /// </summary>
  private Camera? selectedCamera;
  /// <summary>
  /// Last speaker picked as SelectedDevice, used when the camera entry goes away.
  /// </summary>
  private string? selectedSpeakerSerial;
  /// <summary>
  /// Guards changes to Devices and the selection that follows them, because speaker notifications
  /// and camera handlers can arrive on different threads.
  /// </summary>
  private readonly object syncObject = new();
  /// <summary>
  /// Lets the two camera handlers run only one at a time, since each awaits device queries between
  /// reading and changing selectedCamera and Devices.
  /// </summary>
  private readonly AsyncLock asyncLock = new();

  public AudioDevicesViewModel(ISessionDeviceNotifier sessionDeviceNotifier,
                               IDispatcherService dispatcherService,
                               IAudioConfigurationService audioConfigurationService,
                               IConfigurationStatusService configurationStatusService,
                               IPushToTalkHotKeySetting pushToTalkHotKeySetting,
                               IMicrophoneChecker microphoneChecker,
                               ISelectedLiveCameraChangeNotifier selectedLiveCameraChangeNotifier,
                               IIsAudioTransmissionSupportedCache isAudioTransmissionSupportedCache,
                               Func<MicrophoneViewModelParameters,MicrophoneViewModel> microphoneViewModelProvider)
  {
    this.audioConfigurationService = audioConfigurationService;
    this.microphoneChecker = microphoneChecker;
    this.isAudioTransmissionSupportedCache = isAudioTransmissionSupportedCache;
    this.microphoneViewModelProvider = microphoneViewModelProvider;

    // Runs before any device view model is made, because each one is built with PushToTalkHotKey
    // for its tooltip.
    ParsePushToTalkKey(pushToTalkHotKeySetting);
    Devices = new ConcurrentObservableCollection<MicrophoneViewModel>(dispatcherService);

    sessionDeviceNotifier.SessionDeviceChanged
                         .Where(n => n.ProductType == ProductType.Speaker)
                         .Subscribe(OnSpeakersChanged);

    selectedLiveCameraChangeNotifier.SelectedLiveCameraChanged
                                    .Subscribe(notification => HandleSelectedCameraChangedAsync(notification.Camera, CancellationToken.None).FailOnFaulted());

    configurationStatusService.DeviceStatusChanged
                              .Where(n => n.SerialNumber == selectedCamera?.SerialNumber && n.Status == ConfigurationStatus.Ok)
                              .Subscribe(n => HandleCameraConfigurationStatusOkAsync(CancellationToken.None).FailOnFaulted());

    PushToTalkCommand = new RelayCommand(HandlePushToTalkCommand);
  }

  public ConcurrentObservableCollection<MicrophoneViewModel> Devices { get; }
  public ICommand PushToTalkCommand { get; }
  public Key PushToTalkHotKey { get; set; }

  public bool IsPushToTalkActive
  {
    get => Get<bool>();
    set => Set(value);
  }

  public MicrophoneViewModel? SelectedDevice
  {
    get => Get<MicrophoneViewModel>();
    set
    {
      // A null selection is refused while any device remains, so clearing only takes effect once
      // the list is empty.
      if (value is null && Devices.Count != 0)
      {
        return;
      }

      // Turns off the microphone that is still running on the outgoing device.
      if (SelectedDevice is not null)
      {
        ToggleOffMicrophone();
      }

      Set(value);

      // A camera selection leaves selectedSpeakerSerial as it was, so the fallback still points at
      // the last speaker.
      if (SelectedDevice?.ProductType == ProductType.Speaker)
      {
        selectedSpeakerSerial = SelectedDevice.SerialNumber;
      }
    }
  }

  public void Start()
  {
  }

  public void Dispose()
  {
    // Each device view model holds event and name subscriptions, which its own Dispose releases.
    foreach (var device in Devices)
    {
      device.Dispose();
    }
  }

  public override void OnUnloaded()
  {
    // Stops any transmission still running once the view is unloaded.
    if (SelectedDevice is not null)
    {
      ToggleOffMicrophone();
    }
  }

  /// <summary>
  /// Tries the configured key name first, then the default name, recording a telemetry failure when
  /// falling back; if both fail, PushToTalkHotKey keeps the default Key value.
  /// </summary>
  private void ParsePushToTalkKey(IPushToTalkHotKeySetting pushToTalkHotKeySetting)
  {
    if (Enum.TryParse(pushToTalkHotKeySetting.Value, out Key hotKey))
    {
      PushToTalkHotKey = hotKey;
      return;
    }

    if (Enum.TryParse(pushToTalkHotKeySetting.DefaultValue, out Key defaultHotKey))
    {
      var data = TelemetryTrackData.Create().AddPushToTalkHotKey(pushToTalkHotKeySetting.Value);
      Track.Event(TelemetryCategory.Failure, TelemetryLabel.TwoWayAudio_ParsePushToTalkFailed, data);

      Log.Warn("Unable to parse chosen hot key for push to talk. Using default key.");

      PushToTalkHotKey = defaultHotKey;
      return;
    }

    Log.Error("Unable to parse default hot key for push to talk.");
  }

  private void HandlePushToTalkCommand(object? args)
  {
    if (SelectedDevice is null || !microphoneChecker.IsAnyMicrophoneAvailable)
    {
      return;
    }

    // Key auto-repeat sends repeated key-down events, and the IsPushToTalkActive check keeps them
    // from starting the microphone again; only the release turns it off.
    if (args is KeyEventArgs { IsUp: true } && IsPushToTalkActive)
    {
      ToggleOffMicrophone();
    }
    else if (args is KeyEventArgs { IsDown: true } && !IsPushToTalkActive)
    {
      ToggleOnMicrophone();
    }
  }

  private void ToggleOnMicrophone()
  {
    // The command is not awaited, so IsPushToTalkActive changes at once while the transmission
    // starts in the background.
    SelectedDevice!.ToggleMicrophoneCommand.ExecuteAsync(true);
    IsPushToTalkActive = true;
  }

  private void ToggleOffMicrophone()
  {
    SelectedDevice!.ToggleMicrophoneCommand.ExecuteAsync(false);
    IsPushToTalkActive = false;
  }

  private void OnSpeakersChanged(SessionDeviceNotification notification)
  {
    switch (notification)
    {
      case SessionDeviceAddedNotification:
        AddItem(notification.SerialNumber, notification.ProductType);
        break;

      case SessionDeviceRemovingNotification:
        RemoveItem(notification.SerialNumber);
        break;
    }
  }

  private async Task HandleSelectedCameraChangedAsync(Camera camera, CancellationToken ct)
  {
    // The previous camera's entry is removed first, so at most one camera entry is in the list.
    using var dummy = await asyncLock.LockAsync(ct);

    if (selectedCamera is not null && Devices.Any(d => d.SerialNumber == selectedCamera.SerialNumber))
    {
      RemoveItem(selectedCamera.SerialNumber);
    }

    selectedCamera = camera;

    if (selectedCamera is null)
    {
      return;
    }

    var showCameraAudio = await CheckSelectedCameraAudioStatusAsync(ct);

    if (showCameraAudio)
    {
      // The camera always goes to index 0, ahead of speakers, and becomes the selection; otherwise
      // the remembered speaker is chosen, and if it is gone the null is refused while other
      // devices remain.
      InsertItem(selectedCamera.SerialNumber, ProductType.Camera, 0);
      SelectedDevice = Devices.SingleOrDefault(d => d.SerialNumber == selectedCamera.SerialNumber);
    }
    else
    {
      SelectedDevice = Devices.SingleOrDefault(d => d.SerialNumber == selectedSpeakerSerial);
    }
  }

  private async Task HandleCameraConfigurationStatusOkAsync(CancellationToken ct)
  {
    using var dummy = await asyncLock.LockAsync(ct);

    if (selectedCamera is null)
    {
      return;
    }

    // The camera's audio setting may have changed, so the entry is added or removed to match.
    var showCameraAudio = await CheckSelectedCameraAudioStatusAsync(ct);

    if (showCameraAudio)
    {
      if (Devices.All(d => d.SerialNumber != selectedCamera.SerialNumber))
      {
        InsertItem(selectedCamera.SerialNumber, ProductType.Camera, 0);

        // A camera added next to existing speakers leaves the current selection alone; it is
        // selected only when it is the sole device.
        if (Devices.Count == 1)
        {
          SelectedDevice = Devices.SingleOrDefault(d => d.SerialNumber == selectedCamera.SerialNumber);
        }
      }
    }
    else if (Devices.Any(d => d.SerialNumber == selectedCamera.SerialNumber))
    {
      // The selection moves off the camera before the entry is removed; if the remembered speaker
      // is missing, the setter ignores null and RemoveItem then falls back to the first remaining
      // device.
      if (SelectedDevice!.SerialNumber == selectedCamera.SerialNumber)
      {
        SelectedDevice = Devices.SingleOrDefault(d => d.SerialNumber == selectedSpeakerSerial);
      }

      RemoveItem(selectedCamera.SerialNumber);
    }
  }

  private async Task<bool> CheckSelectedCameraAudioStatusAsync(CancellationToken ct)
  {
     // The support cache is only consulted when the camera reports audio as Enabled.
     if (await audioConfigurationService.GetAudioStatusAsync(selectedCamera!.Id, ct) != CameraAudioStatus.Enabled)
    {
      return false;
    }

    return await isAudioTransmissionSupportedCache.IsAudioTransmissionSupportedAsync(selectedCamera.SerialNumber);
  }

  private void RemoveItem(SerialNumber serialNumber)
  {
    lock (syncObject)
    {
      var microphoneViewModel = Devices.SingleOrDefault(d => d.SerialNumber == serialNumber);
      if (microphoneViewModel is null)
      {
        return;
      }

      Devices.Remove(microphoneViewModel);

      // Falls back to the first remaining device; once the list is empty, a null selection is
      // accepted.
      if (SelectedDevice == microphoneViewModel)
      {
        SelectedDevice = Devices.FirstOrDefault();
      }

      // Disposal comes after the selection change, because the setter first turns this device's
      // microphone off through its toggle command.
      microphoneViewModel.Dispose();
    }
  }

  private void AddItem(SerialNumber serialNumber, ProductType productType)
  {
    lock (syncObject)
    {
      MicrophoneViewModel microphoneViewModel = microphoneViewModelProvider(new MicrophoneViewModelParameters(serialNumber, productType, PushToTalkHotKey));

      Devices.Add(microphoneViewModel);

      // Only the first device added is selected on its own; later speakers leave the selection
      // unchanged.
      if (Devices.Count == 1)
      {
        SelectedDevice = microphoneViewModel;
      }
    }
  }

  /// <summary>
  /// Unlike AddItem, this never changes the selection; callers choose the selection themselves.
  /// </summary>
  private void InsertItem(SerialNumber serialNumber, ProductType productType, int index)
  {
    lock (syncObject)
    {
      MicrophoneViewModel microphoneViewModel = microphoneViewModelProvider(new MicrophoneViewModelParameters(serialNumber, productType, PushToTalkHotKey));

      Devices.Insert(index, microphoneViewModel);
    }
  }
}
