/*
 * Waits for a device to report ready through a temporary metadata stream. It returns true on ready
 * and false on timeout or cancellation. It opens the stream, then awaits a completion source. A
 * ready notification for the device sets it to true, and the linked token (caller cancel or the
 * configured timeout) sets it to false. If the stream cannot be created, it falls back to a fixed
 * wait that yields true unless it is cancelled.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Metadata.Private;

namespace CameraCompanion.Metadata.SystemReady.Private
{
    internal class SystemReadyService : ISystemReadyService
    {
        private readonly ITemporaryMetadataService temporaryMetadataService;
        private readonly ISystemReadyMediator systemReadyMediator;
        private readonly ISystemReadyTimeoutSetting systemReadyTimeoutSetting;
        private readonly IDelayService delayService;
        /// <summary>
        /// Fixed wait used when no metadata stream can be opened for the device.
        /// </summary>
        private readonly TimeSpan timeToWaitForCamerasWithoutMetadata = TimeSpan.FromSeconds(20);

        public SystemReadyService(
            ITemporaryMetadataService temporaryMetadataService,
            ISystemReadyMediator systemReadyMediator,
            ISystemReadyTimeoutSetting systemReadyTimeoutSetting,
            IDelayService delayService)
        {
            this.temporaryMetadataService = temporaryMetadataService;
            this.systemReadyMediator = systemReadyMediator;
            this.systemReadyTimeoutSetting = systemReadyTimeoutSetting;
            this.delayService = delayService;
        }

        public Task<bool> WaitAsync(Device device, CancellationToken ct)
        {
            return Log.Context(async () =>
            {
                Log.Info($"Waiting for {device}.");

                var result = await WaitInternalAsync(device, ct);

                Log.Info(result ? $"System ready for {device}." : $"Timeout for {device}.");

                return result;
            });
        }

        private async Task<bool> WaitInternalAsync(Device device, CancellationToken ct)
        {
            // TrySetResult is used on both paths, so whichever of ready or cancel comes first
            // decides the result and the later call is ignored.
            var tcs = new TaskCompletionSource<bool>();

            try
            {
                using (temporaryMetadataService.CreateMetadataThread(device))
                {
                    using (var cts = CancellationTokenSource.CreateLinkedTokenSource(ct))
                    {
                        // If the caller's token is already cancelled, the callback runs at once
                        // and the result is false.
                        cts.Token.Register(() => tcs.TrySetResult(false));
                        cts.CancelAfter(systemReadyTimeoutSetting.Timeout);

                        // Only a ready notification for this serial number ends the wait;
                        // not-ready notifications, such as those from a disconnect, are ignored.
                        using (systemReadyMediator
                            .SystemReadyChangedNotification
                            .Where(n => device.SerialNumber == n.SerialNumber && n.IsReady)
                            .Subscribe(n => tcs.TrySetResult(true)))
                        {
                            // On return, disposal runs inside out: the subscription, then the
                            // token source, then the metadata stream, whose disposal can block up
                            // to 60 seconds.
                            return await tcs.Task;
                        }
                    }
                }
            }
            catch (FilterThreadCreationException e)
            {
                // Only stream creation failure lands here; the wait then depends on the fixed
                // delay instead of a ready event.
                Log.Warn($"Failed to create metadata, waiting {timeToWaitForCamerasWithoutMetadata}. {e}.");

                return await WaitForCameraWithoutMetadataAsync(ct);
            }
        }

        private async Task<bool> WaitForCameraWithoutMetadataAsync(CancellationToken ct)
        {
            try
            {
                await delayService.WaitAsync(timeToWaitForCamerasWithoutMetadata, ct);
                // A full delay without cancellation counts as ready.
                return true;
            }
            catch (TaskCanceledException)
            {
                // Cancellation during the delay reports not ready.
                return false;
            }
        }
    }
}
