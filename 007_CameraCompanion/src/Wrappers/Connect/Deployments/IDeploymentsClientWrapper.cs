/*
 * Fetches installer DTOs for one chipset Architecture as an immutable list, with cancellation.
 */
namespace CameraCompanion.Wrappers.Connect.Deployments
{
    using global::NorraRia.Deployment;
    using CameraCompanion.Devices.Chipset;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IDeploymentsClientWrapper
    {
        Task<IImmutableList<InstallerDto>> GetInstallersForArchitectureAsync(Architecture architecture, CancellationToken ct);
    }
}
