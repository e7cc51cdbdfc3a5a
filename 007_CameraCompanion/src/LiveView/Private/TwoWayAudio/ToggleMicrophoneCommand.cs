/*
 * Starts and stops the audio transmission to one device by serial number. ExecuteAsync with true
 * announces push-to-talk, sends telemetry and then starts a new transmission from the provider;
 * with false, or through CancelAnyOngoingTransmissions, it stops the one held and announces the
 * end. Only the most recent transmission is held, in the audioTransmission field.
 */
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.LiveView.Private.AudioTransmission;
using CameraCompanion.Telemetry;
using Common;
using Common.Commands;
using Common.Telemetry;
using Telvonex.Core.Logging;

namespace CameraCompanion.LiveView.Private.TwoWayAudio;

internal class ToggleMicrophoneCommand : AsyncCommandBase, IToggleMicrophoneCommand
{
  private readonly SerialNumber serialNumber;
  private readonly IAudioTransmissionProvider audioTransmissionProvider;
  private readonly IPushToTalkNotifier pushToTalkNotifier;
  private readonly IProductTypeService productTypeService;
  private IAudioTransmission? audioTransmission;

  public override string TrackName { get; } = "Toggle speaker command";

  public ToggleMicrophoneCommand(SerialNumber serialNumber,
                                 IAudioTransmissionProvider audioTransmissionProvider,
                                 IProductTypeService productTypeService,
                                 IPushToTalkNotifier pushToTalkNotifier)
  {
    this.serialNumber = serialNumber;
    this.audioTransmissionProvider = audioTransmissionProvider;
    this.productTypeService = productTypeService;
    this.pushToTalkNotifier = pushToTalkNotifier;
  }

  public override bool CanExecute(object? parameter = null) => true;

  public override async Task ExecuteAsync(object? parameter = null)
  {
    // The parameter must be a boolean; a null throws here, and another type fails the cast below.
    Parameter.RequiresNotNull(parameter);

    var toggleOn = (bool)parameter;
    if (toggleOn)
    {
      pushToTalkNotifier.NotifyPushToTalk(serialNumber, true);

      SendTelemetry();

      try
      {
        audioTransmission = audioTransmissionProvider.Provide(serialNumber);
      }
      catch (CameraRemovedException e)
      {
        // A camera removed before the transmission could be made is logged and ends the command
        // without starting audio.
        Log.Warn($"Tried to start audio transmission to a removed camera. {e}");
        return;
      }

      await audioTransmission.StartAsync();
    }
    else
    {
      CancelAnyOngoingTransmissions();
    }
  }

  public void CancelAnyOngoingTransmissions()
  {
    // Calling this again does nothing because the field is cleared, so the end notice is sent once
    // per started transmission.
    if (audioTransmission is not null)
    {
      pushToTalkNotifier.NotifyPushToTalk(serialNumber, false);

      audioTransmission.Stop();
      audioTransmission = null;
    }
  }

  private void SendTelemetry()
  {
    var productType = productTypeService.Get(serialNumber);

    // The serial number is anonymized before it goes into the telemetry event.
    var data = TrackData.Create().AnonymizeAndAddSerialNumber(serialNumber).AddProductType(productType);
    Track.Event(TelemetryCategory.ButtonClick, TelemetryLabel.TwoWayAudio_PushToTalk, data);
  }
}
