/*
 * Turns joystick input into camera commands for one selected camera at a time. Stick moves are
 * scaled into pan, tilt and zoom speeds and put into one item waiter, and presses of buttons 0 to
 * 3 go into another. The move and preset senders started by SetCamera drain those waiters until
 * that camera's cancellation token fires. Presses of higher buttons are passed on through this
 * class's own JoystickButtonDown event. Start begins device monitoring, SetCamera may be called
 * again to switch cameras, and Dispose cancels the senders and stops monitoring.
 */
using System;
using System.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Vapix;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Joystick.Private.JoystickDevice;

namespace CameraCompanion.LiveView.Joystick.Private
{
    /// <summary>
    /// This class uses joystick events and control PTZ movements and gotoPtzPreset on selected camera.
    /// </summary>
    [SingleInstance]
    internal class CameraJoystickService : ICameraJoystickService, IAutoStartedPlugin, IDisposable
    {
        /// <summary>
        /// Presets go from index 0-3
        /// </summary>
        private const int PresetButtons = 4;
        /// <summary>
        /// Scales a raw telvonex value to a camera speed, for example 1000 becomes 100 and -1000
        /// becomes -100; integer division drops the remainder, so 9 becomes 0.
        /// </summary>
        private const int JoystickMovementDivider = 10;

        private readonly IJoystick joystick;
        private readonly ICameraPtzMoveSender cameraPtzMoveSender;
        private readonly ICameraPtzPresetSender cameraPtzPresetSender;

        /// <summary>
        /// Owns the token shared by both senders of the current camera; cancelling it ends both
        /// sender loops and cancels both waiters together.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        /// <summary>
        /// Replaced on each SetCamera, so the event handlers always write into the waiters read by
        /// the current camera's senders.
        /// </summary>
        private IItemWaiter<CameraMovement> movements;
        private ItemWaiter<int> ptzPresetIndexCollection;

        public CameraJoystickService(
            IJoystick joystick,
            ICameraPtzMoveSender cameraPtzMoveSender,
            ICameraPtzPresetSender cameraPtzPresetSender)
        {
            // Placeholder waiters with a token that never cancels, so events arriving before any
            // camera is set still have a target; nothing takes from them, and each newer Add
            // replaces the held value.
            this.movements = new ItemWaiter<CameraMovement>(CancellationToken.None);
            this.ptzPresetIndexCollection = new ItemWaiter<int>(CancellationToken.None);
            this.joystick = joystick;
            this.cameraPtzMoveSender = cameraPtzMoveSender;
            this.cameraPtzPresetSender = cameraPtzPresetSender;

            // Events are received as soon as monitoring starts, whether or not a camera is
            // selected.
            joystick.JoystickButtonDown += OnJoystickButtonDown;
            joystick.JoystickMove += OnJoystickMove;
        }

        public event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        /// <summary>
        /// Activates Joystick for camera
        /// All existing Joystick Monitoring tasks will be canceled and a new one will start on selected camera.
        /// </summary>
        /// <param name="camera">The camera to monitor</param>
        public void SetCamera(Camera camera)
        {
            // The previous camera's senders are cancelled first, so the stick never drives two
            // cameras at once; passing null leaves no camera attached.
            DeactivateJoystickCurrentCamera();

            if (camera != null)
            {
                Log.Debug("Start sending movement and presets to camera: {0}", camera);
                cancellationTokenSource = new CancellationTokenSource();

                var cancellationToken = cancellationTokenSource.Token;

                // New waiters are tied to the new token, so anything still pending for the
                // previous camera is not sent to this one.
                movements = new ItemWaiter<CameraMovement>(cancellationToken);
                ptzPresetIndexCollection = new ItemWaiter<int>(cancellationToken);

                // Both senders are started without awaiting; they run until the token is cancelled
                // and log their own cancellation and VAPIX errors.
                cameraPtzMoveSender.StartSendingCameraMovementsAsync(
                    camera, movements, cancellationToken);
                cameraPtzPresetSender.StartSendingGotoPresetAsync(
                    camera, ptzPresetIndexCollection, cancellationToken);
            }
        }

        /// <summary>
        /// Deactivates Joystick for all
        /// All existing Joystick Monitoring tasks for the camera will be canceled.
        /// </summary>
        public void DeactivateJoystickSetCamera()
        {
            DeactivateJoystickCurrentCamera();
        }

        /// <inheritdoc />
        public void Start()
        {
            Log.Info("Starting joystick monitoring");
            joystick.StartMonitoring();
        }

        public void Dispose()
        {
            Log.Info("Stopping joystick monitoring");
            DeactivateJoystickSetCamera();
            joystick?.StopMonitoring();
            cancellationTokenSource?.Dispose();
            cancellationTokenSource = null;
        }

        private void OnJoystickMove(object sender, JoystickMoveEventArgs joystickMoveEventArgs)
        {
            // Each axis is scaled on its own, e.g. X 550, Y 1000, Z -1000 gives pan 55, tilt 100,
            // zoom -100.
            var panSpeed = CalculateJoystickMovement(joystickMoveEventArgs.X);
            var tiltSpeed = CalculateJoystickMovement(joystickMoveEventArgs.Y);
            var zoomSpeed = CalculateJoystickMovement(joystickMoveEventArgs.Z);
            
            movements.Add(new CameraMovement(panSpeed, tiltSpeed, zoomSpeed));
            Log.Debug("Added joystick movement in event. X: {0} Y: {1} Z: {2}", panSpeed, tiltSpeed, zoomSpeed);
        }

        private void OnJoystickButtonDown(object sender, JoystickButtonDownEventArgs e)
        {
            // Buttons 0 to 3 are preset slots; e.g. button 2 asks the preset sender for the third
            // preset in the camera's list.
            if (e.ButtonIndex < PresetButtons)
            {
                ptzPresetIndexCollection.Add(e.ButtonIndex);
                Log.Debug("Added joystick button in event. ButtonIndex: {0}", e.ButtonIndex);
            }

            // Only buttons from 4 upward are forwarded, so a preset press never also raises
            // JoystickButtonDown; the joystick stays the sender.
            if (JoystickButtonDown != null && e.ButtonIndex >= PresetButtons)
            {
                JoystickButtonDown(sender, e);
            }
        }

        private static int CalculateJoystickMovement(int joystickMovement)
        {
            return joystickMovement / JoystickMovementDivider;
        }

        private void DeactivateJoystickCurrentCamera()
        {
            if (cancellationTokenSource != null)
            {
                Log.Debug("Cancel sending movement and presets to camera.");
                // The source is only cancelled here; SetCamera creates a fresh one afterwards, and
                // a second call just cancels it again.
                cancellationTokenSource.Cancel();
            }            
        }
    }
}
