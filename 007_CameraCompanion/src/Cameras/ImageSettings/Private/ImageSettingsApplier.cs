/*
 * Queues image parameter changes and writes them to the selected camera in throttled batches,
 * through the persister chosen by T. Callers merge name/value pairs into a shared dictionary,
 * where a later value for a name replaces the earlier one, and then get the task of the running
 * apply loop. The loop takes and clears the whole dictionary, sends it, waits 500 ms, and repeats
 * while more entries were queued in the meantime. Two locks keep the pending dictionary separate
 * from the choice of the running task.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Common.Delay;
using CameraCompanion.Configuration;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    /// <summary>
    /// One applier per T is shared, so every handler that uses the same persister feeds the same
    /// queue.
    /// </summary>
    [SingleInstance]
    internal class ImageSettingsApplier<T> : IImageSettingsApplier<T> where T : IImageSettingsPersister
    {
        private static readonly TimeSpan ThrottlingTime = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan RequestTimout = TimeSpan.FromSeconds(10);

        private readonly ICameraSelectionService cameraSelectionService;
        private readonly IImageSettingsPersister imageSettingsPersister;
        private readonly ICameraService cameraService;
        private readonly ITimeSource timeSource;
        private readonly IDelayService delayService;
        private readonly object collectionLock = new object();
        private readonly IDictionary<string, string> imageSettings = new Dictionary<string, string>();
        private readonly object applyLock = new object();

        /// <summary>
        /// Starts as completed so that the first signal starts a new loop.
        /// </summary>
        private Task applyTask = Task.CompletedTask;

        public ImageSettingsApplier(
            ICameraSelectionService cameraSelectionService,
            T imageSettingsPersister,
            ICameraService cameraService,
            ITimeSource timeSource,
            IDelayService delayService)
        {
            this.cameraSelectionService = cameraSelectionService;
            this.imageSettingsPersister = imageSettingsPersister;
            this.cameraService = cameraService;
            this.timeSource = timeSource;
            this.delayService = delayService;
        }

        public Task ApplyImageSettingsAsync(NameValueCollection newImageSettings)
        {
            Parameter.RequiresNotNull(newImageSettings);

            lock (collectionLock)
            {
                foreach (string key in newImageSettings)
                {
                    // Indexer assignment overwrites: Brightness=40 followed by Brightness=60
                    // before the next batch sends only 60.
                    imageSettings[key] = newImageSettings[key];
                }
            }

            // The returned task may belong to a loop started by an earlier call. It completes only
            // when every queued batch, including other callers' settings, has been sent, and a
            // failure in any batch ends the loop and faults the task.
            return SignalNewSettingsAvailableAsync();
        }

        public async Task WaitForSettingsToBeAppliedAsync()
        {
            try
            {
                // A VapixException from the loop is logged and swallowed; other exceptions
                // propagate.
                await applyTask;
            }
            catch (VapixException e)
            {
                Log.Debug($"Failed when applying image settings. {e}");
            }
        }

        private Task SignalNewSettingsAvailableAsync()
        {
            lock (applyLock)
            {
                // A running loop sees the new entries at its next AnyImageSettings check, so no
                // second loop is started.
                if (!applyTask.IsCompleted)
                {
                    return applyTask;
                }

                applyTask = ApplyUntilNoMoreSettingsAsync();
                return applyTask;
            }
        }

        private async Task ApplyUntilNoMoreSettingsAsync()
        {
            while (AnyImageSettings())
            {
                await ApplyImageSettingsAsync();
                // The delay follows each batch, so changes made within 500 ms of a send are
                // grouped into the next batch.
                await delayService.WaitAsync(ThrottlingTime);
            }
        }

        private bool AnyImageSettings()
        {
            lock (collectionLock)
            {
                return imageSettings.Any();
            }
        }

        private async Task ApplyImageSettingsAsync()
        {
            var selectedCameraId = cameraSelectionService.SelectedCameraId;
            // With no usable camera the queue is left intact, and the loop retries after each
            // delay while entries remain.
            if (selectedCameraId == CameraId.None || !cameraService.TryGetCamera(selectedCameraId, out var camera))
            {
                return;
            }

            var settingsCollection = GetParametersAndClear();

            // Cancellation after 10 seconds is rethrown as NoContactException, naming the camera
            // and the parameters.
            using var cts = timeSource.CreateCtsCanceledAfter(RequestTimout);
            string parameterList = string.Join(", ", settingsCollection.AllKeys.ToList());
            try
            {
                Log.Info($"ControlEvent - Change image settings {parameterList}.");
                await imageSettingsPersister.SetParametersAsync(camera, settingsCollection, cts.Token);
            }
            catch (OperationCanceledException)
            {
                throw new NoContactException(FormattableString.Invariant($"Request to set image settings parameters on {camera} timed out {parameterList}"));
            }
        }

        private NameValueCollection GetParametersAndClear()
        {
            lock (collectionLock)
            {
                // Copying and clearing under one lock means a concurrent addition lands either in
                // this batch or in the dictionary for the next one.
                var settingsCollection = imageSettings.ToNameValueCollection();
                imageSettings.Clear();

                return settingsCollection;
            }
        }
    }
}
