/*
 * Keeps a joystick activated and forwards its input. StartMonitoring launches a loop on a
 * single-thread STA scheduler that every five seconds checks whether the wrapper reports an
 * activated device and, if not, deactivates and re-activates it, giving up after the poll limit.
 * StopMonitoring clears the running flag and cancels the pending delay, which ends the loop and
 * deactivates the device. Moves from the wrapper are raised again only when some axis changed by
 * more than the threshold since the last raised move, with Y sign-flipped. The start flag, last
 * move, token source and poll count are shared between these paths.
 */
namespace CameraCompanion.LiveView.Joystick.Private.JoystickDevice.Private
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;

    using global::Common.Telemetry;

    [SingleInstance]
    internal class Joystick : IJoystick
    {
        private const int GenericThreshold = 10;
        private const int TelvonexThreshold = 5;
        /// <summary>
        /// The check is "greater than", so 721 re-activation attempts are made; at 5 seconds apart
        /// that is about an hour before polling stops.
        /// </summary>
        private const int MaximumNumberOfPolling = 720;

        /// <summary>
        /// Static, so every instance shares one scheduler thread; the monitoring loop is started on
        /// it.
        /// </summary>
        private static readonly StaTaskScheduler StaTaskScheduler = new StaTaskScheduler(1);
        private static readonly TimeSpan JoystickActivationRecheckDelay = TimeSpan.FromSeconds(5);

        private readonly IJoystickModuleWrapper joystickModuleWrapper;

        private bool isStarted;
        private JoystickMoveEventArgs currentJoystickMove;
        private CancellationTokenSource stopMonitoringTokenSource;
        private int timesPolled;

        public Joystick(IJoystickModuleWrapper joystickModuleWrapper)
        {
            this.joystickModuleWrapper = joystickModuleWrapper;
        }

        public event EventHandler<JoystickMoveEventArgs> JoystickMove;
        public event EventHandler<JoystickButtonDownEventArgs> JoystickButtonDown;

        /// <summary>
        /// Minimum change, in device units, a new reading must exceed on some telvonex before a move is
        /// raised.
        /// </summary>
        private int Threshold => this.joystickModuleWrapper.IsTelvonexJoystick ? TelvonexThreshold : GenericThreshold;

        public void StartMonitoring()
        {
            // Calling StartMonitoring twice without StopMonitoring in between fails this
            // assertion.
            Asserter.Requires(!this.isStarted);

            this.isStarted = true;

            // Cancels any earlier loop still waiting in its delay, then gives this run a fresh
            // token source and poll count.
            this.stopMonitoringTokenSource?.Cancel();
            this.stopMonitoringTokenSource?.Dispose();
            this.stopMonitoringTokenSource = new CancellationTokenSource();
            this.timesPolled = 0;

            // Unwrap makes the task track the whole async loop rather than just its start, so a
            // fault inside the loop reaches FailOnFaulted.
            Task.Factory.StartNew(this.MonitorJoystickAsync, this.stopMonitoringTokenSource.Token, TaskCreationOptions.None, StaTaskScheduler).Unwrap().FailOnFaulted();
        }

        public void StopMonitoring()
        {
            this.isStarted = false;
            this.stopMonitoringTokenSource?.Cancel();
        }

        private async Task MonitorJoystickAsync()
        {
            try
            {
                // Subscribed for the lifetime of the loop and removed in the finally block on
                // every exit path.
                this.joystickModuleWrapper.JoystickMove += this.JoystickDeviceMove;
                this.joystickModuleWrapper.JoystickButtonDown += this.JoystickButtonDown;
                while (this.isStarted)
                {
                    if (!this.joystickModuleWrapper.IsActivated)
                    {
                        // Once the limit is exceeded the loop breaks and the device is deactivated
                        // below, with no further retries until StartMonitoring runs again.
                        if (this.timesPolled > MaximumNumberOfPolling)
                        {
                            Log.Info("Stopped polling");
                            break;
                        }

                        // Resets the last raised move to the origin, so the first reading after
                        // re-activation is compared against zero on every axis.
                        this.currentJoystickMove = new JoystickMoveEventArgs(0, 0, 0);
                        this.joystickModuleWrapper.DeactivateJoystick();
                        this.joystickModuleWrapper.ActivateJoystick();
                        this.timesPolled++;
                    }

                    // StopMonitoring cancels this delay, which throws OperationCanceledException
                    // and leads to the cancellation handler.
                    await Task.Delay(JoystickActivationRecheckDelay, this.stopMonitoringTokenSource.Token);
                }

                // Reached when the start flag was cleared between iterations or the poll limit was
                // exceeded.
                this.joystickModuleWrapper.DeactivateJoystick();
            }
            catch (JoystickException e)
            {
                // Configuration failures arrive here as JoystickException; they are logged and
                // tracked, and this path does not deactivate the device.
                Log.Error("Unable to monitor joystick {0}", e);
                TrackException(e);
            }
            catch (OperationCanceledException)
            {
                Log.Info("Stopped monitoring");
                this.joystickModuleWrapper.DeactivateJoystick();
            }
            finally
            {
                this.joystickModuleWrapper.JoystickMove -= this.JoystickDeviceMove;
                this.joystickModuleWrapper.JoystickButtonDown -= this.JoystickButtonDown;
            }
        }

        private void JoystickDeviceMove(object sender, JoystickMoveEventArgs joystickMoveEventArgs)
        {
            // Example with threshold 5 and last X at 100: a reading of 104 is within, 106 is not.
            // A move is raised when at least one axis is outside.
            var xWithinThreshold = MovementIsWithinThreshold(joystickMoveEventArgs.X, this.currentJoystickMove.X);
            // Y is compared after inversion because the stored move keeps the inverted value.
            var yWithinThreshold = MovementIsWithinThreshold(InvertTelvonex(joystickMoveEventArgs.Y), this.currentJoystickMove.Y);
            var zWithinThreshold = MovementIsWithinThreshold(joystickMoveEventArgs.Z, this.currentJoystickMove.Z);
            if (xWithinThreshold && yWithinThreshold && zWithinThreshold)
            {
                return;
            }

            this.currentJoystickMove = new JoystickMoveEventArgs(joystickMoveEventArgs.X, InvertTelvonex(joystickMoveEventArgs.Y), joystickMoveEventArgs.Z);
            // The wrapper, not this class, is passed on as the sender.
            this.JoystickMove.Invoke(sender, this.currentJoystickMove);
        }

        private static int InvertTelvonex(int telvonexValue)
        {
            return telvonexValue * -1;
        }

        private bool MovementIsWithinThreshold(int value, int oldValue)
        {
            return Math.Abs(value - oldValue) <= this.Threshold;
        }

        private static void TrackException(JoystickException joystickException)
        {
            Track.NonfatalException(joystickException, new TrackData());
        }
    }
}
