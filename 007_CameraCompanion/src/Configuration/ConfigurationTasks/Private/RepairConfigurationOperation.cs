/*
 * Configuration operation that checks the camera argument, then awaits the repair service's
 * RepairAsync for that camera with the caller's token. It logs before and after the repair, and
 * its Description is a fixed empty string.
 */
namespace CameraCompanion.Configuration.ConfigurationTasks.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Operations;

    internal class RepairConfigurationOperation : IRepairConfigurationOperation
    {
        private readonly IConfigurationErrorRepairService configurationErrorRepairService;

        public RepairConfigurationOperation(IConfigurationErrorRepairService configurationErrorRepairService)
        {
            this.configurationErrorRepairService = configurationErrorRepairService;
        }

        /// <inheritdoc />
        public string Description { get; } = string.Empty;

        /// <inheritdoc />
        public async Task RunAsync(Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera);
            Log.Info($"Repairing configuration for camera {camera}.");
            await configurationErrorRepairService.RepairAsync(camera, ct);
            // Logged only when RepairAsync completes normally; a fault or cancellation propagates
            // to the caller and skips this line.
            Log.Info($"Repair done for camera {camera}.");
        }
    }
}
