/*
 * Installs a speaker by running the audio installation for it and reporting progress through the
 * mediator. It marks the speaker as setting parameters before the audio step and as completed
 * after it. Log lines written during the sequence share a temporary log context that ends when the
 * method returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices;
using CameraCompanion.SetupWizard.Finish;
using Common.Mediating;

namespace CameraCompanion.SetupWizard.InstallCameras.Private;

/// <inheritdoc />
internal sealed class SpeakerInstallSequence : ISpeakerInstallSequence
{
    private readonly IAudioInstallation audioInstallation;
    private readonly IMediator mediator;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="audioInstallation">Perform audio installation.</param>
    /// <param name="mediator">Mediator.</param>
    public SpeakerInstallSequence(IAudioInstallation audioInstallation, IMediator mediator)
    {
        this.audioInstallation = audioInstallation;
        this.mediator = mediator;
    }

    /// <inheritdoc />
    public async Task SetupSequenceAsync(WizardOtherDevice speaker, CancellationToken ct)
    {
        Parameter.RequiresNotNull(speaker, nameof(speaker));

        // This context is disposed when the method exits, even if the audio step throws or is
        // cancelled.
        using var tempLogContext = Log.CreateDisposableContext();

        Log.Info("Starting install sequence for: {0}", speaker);

        NotifyInstallationProgressForDevice(speaker, DeviceInstallationStatus.SettingParameters);

        // If this call throws or is cancelled, the completed status is never sent and the
        // exception reaches the caller.
        await audioInstallation.InstallAudioAsync(speaker, 0u, Devices.ProductInfo.ProductType.Speaker, ct);

        NotifyInstallationProgressForDevice(speaker, DeviceInstallationStatus.CompletedInstallation);
        Log.Info($"Install sequence completed for: {speaker}.");
    }

    /// <summary>
    /// Trace is the default status type, and both calls in this class use it.
    /// </summary>
    private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace)
    {
        mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
    }
}
