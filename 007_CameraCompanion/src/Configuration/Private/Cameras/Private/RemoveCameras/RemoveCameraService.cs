/*
 * Runs a camera removal as an ordered pipeline of IRemoveCameraOperation steps. Every registered
 * operation is asked at the same time whether it applies. Those that say yes are sorted by
 * OperationOrder and run one after another inside a device operation, which is passed to the
 * configuration service for the camera's serial number. A step that throws a non-fatal exception
 * is logged and treated as Continue, and only an Abort result stops the pipeline and makes the
 * result false. A telemetry event is recorded after configuration, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Telemetry;
using Common.Telemetry;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class RemoveCameraService : IRemoveCameraService
    {
        private readonly IEnumerable<IRemoveCameraOperation> removeOperations;
        private readonly IConfigurationService configurationService;

        public RemoveCameraService(IEnumerable<IRemoveCameraOperation> removeOperations, IConfigurationService configurationService)
        {
            this.removeOperations = removeOperations;
            this.configurationService = configurationService;
        }

        public async Task<bool> RemoveCameraAsync(Camera camera, RemoveCameraOptions removeCameraOptions, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(removeCameraOptions, nameof(removeCameraOptions));

            var operationsToExecute = await GetOperationsToExecuteAsync(camera, removeCameraOptions);
            // Takes an array snapshot so the ordering query runs once, and the logged names match
            // the executed sequence.
            var operations = operationsToExecute.ToArray();

            var operationNames = string.Join(", ", operations.Select(o => o.GetType().Name));
            Log.Info($"Removing {camera} with the options {removeCameraOptions} and executing the " +
                $"following operations: {operationNames}.");

            // Set inside the device operation's delegate, so it stays false if the configuration
            // service never invokes that delegate.
            var removeResult = false;
            var deviceOperation = new DeviceOperation(
                async (_, __) =>
                {
                    // Uses the outer cancellation token; the delegate's own two arguments are
                    // ignored.
                    removeResult = await ExecuteRemoveOperationsAsync(camera, removeCameraOptions, operations, ct);
                },
                "" // Leave progress text out, we will show our own in the dialog
            );

            await configurationService.ConfigureDeviceAsync(
                camera.SerialNumber,
                false,
                Actions.DoNothing,
                deviceOperation);

            if (!removeResult)
            {
                Log.Warn("One of the remove operations did not successfully complete.");
            }

            // Runs after a failed removal too.
            TrackRemovedCamera(camera);

            return removeResult;
        }

        private static void TrackRemovedCamera(Camera camera)
        {
            var trackData = global::Common.Telemetry.TrackData.Create().AnonymizeAndAddCameraId(camera);
            global::Common.Telemetry.Track.Event(global::Common.Telemetry.TelemetryCategory.Dialog, global::Common.Telemetry.TelemetryLabel.Removed, trackData);
        }

        private async Task<IEnumerable<IRemoveCameraOperation>> GetOperationsToExecuteAsync(Camera camera, RemoveCameraOptions removeCameraOptions)
        {
            // Every ShouldExecuteAsync call starts before any is awaited, so the checks run
            // concurrently. A single failing check faults the whole call. OrderBy is stable, so
            // operations with an equal OperationOrder keep their registration order.
            return (await Task.WhenAll(removeOperations.Select(async operation =>
                (operation, await operation.ShouldExecuteAsync(camera, removeCameraOptions)))))
                .Where(a => a.Item2)
                .Select(a => a.Item1)
                .OrderBy(o => o.OperationOrder);
        }

        private static async Task<bool> ExecuteRemoveOperationsAsync(Camera camera, RemoveCameraOptions removeCameraOptions, IEnumerable<IRemoveCameraOperation> operations, CancellationToken ct)
        {
            foreach (var operation in operations)
            {
                // Starting at Continue means an operation that throws is skipped past rather than
                // aborting the rest.
                var flowControl = RemoveCameraFlow.Continue;

                try
                {
                    flowControl = await operation.ExecuteAsync(camera, removeCameraOptions, ct);
                }
                catch (Exception ex) when (ex.IsNotFatal())
                {
                    Log.Warn($"Remove operation {operation.OperationOrder} for {camera} failed. {ex}.");
                }

                if (flowControl == RemoveCameraFlow.Abort)
                    return false;
            }

            // Also true when no operation applied and the list was empty.
            return true;
        }
    }
}
