/*
 * Drives continuous pan, tilt and zoom on one camera from a stream of joystick speeds.
 * StartSendingCameraMovementsAsync checks the camera's cached capabilities once, then
 * SendMovementsAsync takes the newest movement from the waiter and issues only the axis commands
 * whose speed differs from currentCameraMovement. When the loop ends, a zero movement is sent so
 * moving axes stop. Cancellation, VapixException and CameraRemovedException end a run with a log
 * entry instead of an exception.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using Telvonex.Vapix.Ptz;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.LiveView.MechanicalPtz;

namespace CameraCompanion.LiveView.Joystick.Private
{
    /// <summary>
    /// This class executes moves towards a camera via VAPIX and
    /// if the camera supports it. Pan, Tilt and Zoom.
    /// </summary>
    internal class CameraPtzMoveSender : ICameraPtzMoveSender
    {
        private readonly IPtzService ptzService;
        private readonly IPtzCapabilitiesCache ptzCapabilitiesCache;

        /// <summary>
        /// Last movement handed to the camera, starting at rest; comparing against it avoids
        /// repeating a command that would change nothing.
        /// </summary>
        private CameraMovement currentCameraMovement = new CameraMovement(0, 0, 0);

        public CameraPtzMoveSender(
            IPtzService ptzService,
            IPtzCapabilitiesCache ptzCapabilitiesCache)
        {
            this.ptzService = ptzService;
            this.ptzCapabilitiesCache = ptzCapabilitiesCache;
        }

        public async Task StartSendingCameraMovementsAsync(
            Camera camera,
            IItemWaiter<CameraMovement> movements,
            CancellationToken ct)
        {
            try
            {
                var ptzCapabilities = await ptzCapabilitiesCache.GetPtzCapabilitiesAsync(camera.Id);
                // A zoom-only camera still gets movements; the zoom flag is passed on so zoom
                // commands are skipped entirely on cameras without zoom.
                if (ptzCapabilities.IsPtzSupported || ptzCapabilities.IsZoomSupported)
                {
                    var ptzDevice = new PtzDevice(camera.Id, camera.SerialNumber, camera.VideoSourceIndex);
                    await SendMovementsAsync(ptzDevice, movements, ptzCapabilities.IsZoomSupported, ct);
                }
            }
            catch (System.OperationCanceledException)
            {
                Log.Info("Stopped sending PTZ move: {0}", camera);
            }
            catch (VapixException ex)
            {
                Log.Warn("Error when start sending PTZ events: {0}", ex);
            }
            catch (CameraRemovedException)
            {
                Log.Info("Camera removed: {0}", camera);
            }
        }

        private async Task SendMovementsAsync(
            PtzDevice ptzDevice,
            IItemWaiter<CameraMovement> movements,
            bool isZoomSupported,
            CancellationToken ct)
        {
            try
            {
                // On a cancelled waiter TakeAsync returns, or completes, a cancelled task, so
                // awaiting it throws and leaves the loop even while idle.
                while (!ct.IsCancellationRequested)
                {
                    var movement = await movements.TakeAsync();
                    Log.Info("Send movements: Pan {0}, Tilt {1}, Zoom {2} ", movement.PanSpeed, movement.TiltSpeed, movement.ZoomSpeed);
                    await SendPtzMovementAsync(ptzDevice, movement, isZoomSupported, ct);
                    // Recorded so the next movement is compared with this one; e.g. after
                    // (20,0,0), a movement (20,0,-30) sends only the zoom command.
                    currentCameraMovement = movement;
                    Log.Info("Finished send movements: Pan {0}, Tilt {1}, Zoom {2} ", movement.PanSpeed, movement.TiltSpeed, movement.ZoomSpeed);
                }
            }
            finally
            {
                // Uses CancellationToken.None so the stop request is not itself cancelled by the
                // token that ended the loop; axes already at zero in currentCameraMovement are
                // skipped by the same change checks.
                SendPtzMovementAsync(ptzDevice, new CameraMovement(0,0,0), isZoomSupported, CancellationToken.None)
                    .FailOnFaulted();
            }
        }

        private async Task SendPtzMovementAsync(
            PtzDevice ptzDevice,
            CameraMovement cameraMovement,
            bool isZoomSupported,
            CancellationToken ct)
        {
            try
            {
                // Pan/tilt goes before zoom, so a VapixException from pan/tilt skips the zoom
                // step; it is logged and the loop continues with the next movement.
                await StartPanTiltTaskAsync(ptzDevice, cameraMovement, ct);
                await StartZoomTaskAsync(ptzDevice, cameraMovement.ZoomSpeed, isZoomSupported, ct);
            }
            catch (VapixException ex)
            {
                Log.Warn("Error when sending PTZ move to: {0}, Error: {1}", ptzDevice, ex);
            }
        }

        private Task StartPanTiltTaskAsync(PtzDevice device, CameraMovement cameraMovement, CancellationToken ct)
        {
            // Pan and tilt travel in one command, so a change in either axis resends both speeds.
            if (cameraMovement.PanSpeed == currentCameraMovement.PanSpeed &&
                cameraMovement.TiltSpeed == currentCameraMovement.TiltSpeed)
            {
                return TaskBuilder.FromIsCompleted();
            }

            return ptzService.ContinuousPanTiltMoveAsync(
                device,
                cameraMovement.PanSpeed,
                cameraMovement.TiltSpeed,
                ct);
        }

        private Task StartZoomTaskAsync(PtzDevice device, int zoomSpeed, bool isZoomSupported, CancellationToken ct)
        {
            if (!isZoomSupported || zoomSpeed == currentCameraMovement.ZoomSpeed)
            {
                return TaskBuilder.FromIsCompleted();
            }

            return ptzService.ContinuousZoomAsync(device, zoomSpeed, ct);
        }
    }
}
