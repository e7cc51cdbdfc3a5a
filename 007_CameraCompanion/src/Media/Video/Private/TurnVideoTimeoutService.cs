/*
 * Keeps one timeout clock per camera and raises HighQualityTimeout with the camera id when a
 * clock's delay runs out; the delay is read from the high-quality timeout setting when the clock
 * starts. StartCountdown replaces any existing clock for the camera, and StopCountdown cancels and
 * removes it. IsHighQualityAllowed is false only during the three seconds after a clock fired. The
 * dictionary is guarded by clockLock, while the delays run and the event is raised outside that
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.Media.Video.Private
{
    [SingleInstance]
    internal class TurnVideoTimeoutService : ITurnVideoTimeoutService
    {
        private readonly IHighQualityTimeoutSetting highQualityTimeoutSetting;

        private readonly object clockLock = new object();
        private readonly Dictionary<CameraId, TimeoutRaiser> timeoutClocks = new Dictionary<CameraId, TimeoutRaiser>();

        public TurnVideoTimeoutService(IHighQualityTimeoutSetting highQualityTimeoutSetting)
        {
            this.highQualityTimeoutSetting = highQualityTimeoutSetting;
        }

        public event EventHandler<HighQualityTimeoutEventArgs> HighQualityTimeout;

        public void StartCountdown(Camera camera)
        {
            lock (clockLock)
            {
                AddOrResetClock(camera.Id);
            }
        }

        public void StopCountdown(CameraId cameraId)
        {
            lock (clockLock)
            {
                RemoveClock(cameraId);
            }
        }

        public bool IsHighQualityAllowed(CameraId cameraId)
        {
            lock (clockLock)
            {
                // A camera with no clock, or whose clock is outside its three-second timed-out
                // window, is allowed.
                return !timeoutClocks.ContainsKey(cameraId) || !timeoutClocks[cameraId].IsTimedOut;
            }
        }

        private void AddOrResetClock(CameraId cameraId)
        {
            // Removing first cancels the old delay, so a restarted camera can't be timed out by
            // its previous clock.
            RemoveClock(cameraId);
            var timeoutClock = new TimeoutRaiser(cameraId, RaiseTimeout);
            timeoutClocks[cameraId] = timeoutClock;
            // The task is not awaited. StartAsync creates its CancellationTokenSource before its
            // first await, so a Stop right after this call can already cancel it.
            timeoutClock.StartAsync(highQualityTimeoutSetting.Value.HighQualityTimeout).FailOnFaulted();
        }

        private void RemoveClock(CameraId cameraId)
        {
            if (timeoutClocks.ContainsKey(cameraId))
            {
                timeoutClocks[cameraId].Stop();
                // A clock that fires on its own stays in the dictionary, which is what lets
                // IsTimedOut be read afterwards.
                timeoutClocks.Remove(cameraId);
            }
        }

        private void RaiseTimeout(CameraId cameraId)
        {
            HighQualityTimeout?.Invoke(this, new HighQualityTimeoutEventArgs(cameraId));
        }

        private class TimeoutRaiser
        {
            private readonly CameraId cameraId;
            private readonly Action<CameraId> raiseTimeout;

            private CancellationTokenSource cts;

            private readonly TimeSpan timedOutInterval = TimeSpan.FromSeconds(3);

            private DateTime timeoutTime = DateTime.MinValue;

            public TimeoutRaiser(CameraId cameraId, Action<CameraId> raiseTimeout)
            {
                this.cameraId = cameraId;
                this.raiseTimeout = raiseTimeout;
            }

            /// <summary>
            /// MinValue means the clock has not fired; if it fired at time T, this is true until T
            /// plus three seconds.
            /// </summary>
            public bool IsTimedOut => timeoutTime != DateTime.MinValue && (DateTime.Now - timeoutTime) < timedOutInterval;


            public async Task StartAsync(TimeSpan timeout)
            {
                try
                {
                    cts = new CancellationTokenSource();
                    await Task.Delay(timeout, cts.Token);
                    timeoutTime = DateTime.Now;

                    raiseTimeout(cameraId);
                }
                catch (OperationCanceledException)
                {
                    Log.Info("Time out canceled for camera with id: {0}", cameraId);
                }
                finally
                {
                    // Cleared in every outcome, so a later Stop finds no source and does nothing.
                    cts?.Dispose();
                    cts = null;
                }
            }

            public void Stop()
            {
                cts?.Cancel();
            }
        }
    }
}
