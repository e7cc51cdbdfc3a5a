/*
 * Mediator message carrying the download progress value for one firmware, identified by its
 * integer id.
 */
namespace CameraCompanion.SetupWizard.FirmwareUpgrade;

using global::Common.Mediating;

internal sealed class FirmwareDownloadProgressNotification : IMediatorData
{
    public FirmwareDownloadProgressNotification(int firmwareId, double progress)
    {
        this.FirmwareId = firmwareId;
        this.Progress = progress;
    }

    public int FirmwareId { get; }
    public double Progress { get; }
}
