/*
 * Removes the camera's serial number from the site session service, as one step in the
 * remove-camera pipeline. An InvalidOperationException from that service means the camera is
 * already gone: it is logged as a warning and the step still continues.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Operations.RemoveCameras;
using CameraCompanion.Session;

namespace CameraCompanion.Configuration.Private.Cameras.Private.RemoveCameras
{
    internal class CameraRemover : IRemoveCameraOperation
    {
        private readonly ISiteSessionService siteSessionService;

        public CameraRemover(ISiteSessionService siteSessionService)
        {
            this.siteSessionService = siteSessionService;
        }

        public OperationOrder OperationOrder => OperationOrder.RemoveCamera;

        /// <summary>
        /// Returns true for any camera and options, so the removal service always schedules this
        /// step.
        /// </summary>
        public Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options)
        {
            return Task.FromResult(true);
        }

        public Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(options, nameof(options));

            Log.Info("Removing camera: " + camera);

            try
            {
                // Wraps the single serial number in a one-element array for the session service.
                siteSessionService.Remove(new[] {camera.SerialNumber});
            }
            catch (System.InvalidOperationException ex)
            {
                Log.Warn("Error when removing camera. The camera does not exist. {0}", ex);
            }

            // Returns Continue even after the caught failure, so later operations still run.
            return Task.FromResult(RemoveCameraFlow.Continue);
        }
    }
}
