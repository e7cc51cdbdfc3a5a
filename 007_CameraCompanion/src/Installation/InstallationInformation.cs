/*
 * Bundles the id generated when an installation starts with the ordered install steps chosen for
 * it, so callers can match later progress notifications and status queries.
 */
using System.Collections.Immutable;
using CameraCompanion.SetupWizard.Finish;

namespace CameraCompanion.Installation
{
    internal sealed class InstallationInformation
    {
        public InstallationInformation(System.Guid installationId, IImmutableList<InstallStep> stepsToExecute)
        {
            InstallationId = installationId;
            StepsToExecute = stepsToExecute;
        }

        public System.Guid InstallationId { get; }

        public IImmutableList<InstallStep> StepsToExecute { get; }
    }
}
