/*
 * A mediator notification that carries an installation's progress stage and its id;
 * InstallationStatusService acts only on Completed notifications for ids it tracks.
 */
using Common.Mediating;

namespace CameraCompanion.Installation
{
    internal sealed class InstallationProgressNotification : IInstallNotification
    {
        public InstallationProgressNotification(InstallationProgress progress, System.Guid installationId)
        {
            Progress = progress;
            InstallationId = installationId;
        }

        public InstallationProgress Progress { get; }

        public System.Guid InstallationId { get; }
    }
}
