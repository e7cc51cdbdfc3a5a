/*
 * Represents one selectable device, camera or speaker, in the two-way audio list, and owns the
 * toggle command that transmits microphone audio to it. Any ongoing transmission is cancelled when
 * a split view opens or a door station raises its first call. The name follows the name service's
 * updates for this serial. Dispose must be called to detach from both notifiers and the name
 * subscription.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Name;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.Properties;
using Common;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Private.AudioTransmission;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

internal class MicrophoneViewModel : ViewModelBase, IDisposable
{
  private readonly ISplitViewOpenedNotifier splitViewOpenedNotifier;
  private readonly IDoorStationCallNotifier doorStationCallNotifier;
  private readonly IMicrophoneChecker microphoneChecker;
  private readonly IDisposable subscription;

  public MicrophoneViewModel(MicrophoneViewModelParameters parameters,
                             Func<SerialNumber, IToggleMicrophoneCommand> speakerMicrophoneProvider,
                             ISplitViewOpenedNotifier splitViewOpenedNotifier,
                             IDoorStationCallNotifier doorStationCallNotifier,
                             INameService nameService,
                             IMicrophoneChecker microphoneChecker)
  {
    this.splitViewOpenedNotifier = splitViewOpenedNotifier;
    this.doorStationCallNotifier = doorStationCallNotifier;
    this.microphoneChecker = microphoneChecker;
    SerialNumber = parameters.SerialNumber;
    ProductType = parameters.ProductType;

    // Each view model gets its own command from the provider, keyed by this device's serial
    // number.
    ToggleMicrophoneCommand = speakerMicrophoneProvider(parameters.SerialNumber);
    PushToTalkToolTip = Resources.MicrophonePushToTalk.FormatUI(parameters.PushToTalkHotKey.ToString());

    splitViewOpenedNotifier.SplitViewOpened += OnSplitViewOpened;
    doorStationCallNotifier.FirstCall += DoorStationCallNotifierOnFirstCall;

    // Names for all devices come through one stream, so only updates for this serial are kept.
    subscription = nameService.DeviceNameObservable
                              .Where(n => n.SerialNumber == SerialNumber)
                              .Subscribe(n => Name = n.Name);
  }

  public bool HasMicrophone
  {
    get => Get<bool>();
    private set => Set(value);
  }

  public string PushToTalkToolTip
  {
    get => Get<string>();
    private set => Set(value);
  }

  public IToggleMicrophoneCommand ToggleMicrophoneCommand { get; }
  public SerialNumber SerialNumber { get; }
  public string? Name { get; private set; }
  public ProductType ProductType { get; private set; }

  /// <summary>
  /// Microphone availability is read again each time the view loads, not only once at construction.
  /// </summary>
  public override void OnLoaded() => HasMicrophone = microphoneChecker.IsAnyMicrophoneAvailable;

  public void Dispose()
  {
    subscription?.Dispose();
    // Unhooking the handlers stops the shared notifiers from calling, or keeping alive, a device
    // that has been removed from the list.
    splitViewOpenedNotifier.SplitViewOpened -= OnSplitViewOpened;
    doorStationCallNotifier.FirstCall -= DoorStationCallNotifierOnFirstCall;
  }

  private void CancelAudioTransmission() => ToggleMicrophoneCommand.CancelAnyOngoingTransmissions();
  private void OnSplitViewOpened(object? sender, EventArgs e) => CancelAudioTransmission();
  private void DoorStationCallNotifierOnFirstCall(object? sender, EventArgs e) => CancelAudioTransmission();
}
