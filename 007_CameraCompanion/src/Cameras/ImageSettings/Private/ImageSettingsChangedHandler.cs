/*
 * Applies a batch of changed image settings through the applier for persister T and, on failure,
 * decides whether to roll the UI back and report the error. A list tracks setting names that have
 * a pending change. A call that is the first pending change for any of its names is the one
 * allowed to revert. A batch's names are removed from the list after success or after a revert.
 * Callers that need a video reload get a recordings-restart notification before applying and a
 * video-reload notification after success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ImageSettingsChangedHandler<T> where T : IImageSettingsPersister
    {
        private readonly IImageSettingsApplier<T> imageSettingsApplier;
        private readonly IImageSettingsErrorHandler imageSettingsErrorHandler;
        private readonly IMediator mediator;
        private readonly IList<string> firstImageSettings = new List<string>();
        private readonly object collectionLock = new object();

        public ImageSettingsChangedHandler(
            IImageSettingsApplier<T> imageSettingsApplier,
            IImageSettingsErrorHandler imageSettingsErrorHandler,
            IMediator mediator)
        {
            this.imageSettingsApplier = imageSettingsApplier;
            this.imageSettingsErrorHandler = imageSettingsErrorHandler;
            this.mediator = mediator;
        }

        public async Task HandleImageSettingsChangedAsync(NameValueCollection imageSettings, bool settingsRequireVideoReload, Action revertImageSettingsAction)
        {
            Parameter.RequiresNotNull(imageSettings);
            Parameter.RequiresNotNull(revertImageSettingsAction);

            // This is computed before applying, so overlapping calls for the same name see it as
            // pending. With two quick changes to one name, the first gets true and the second gets
            // false, so the second does not revert.
            bool revertOnError = ShouldRevertOnError(imageSettings);

            try
            {
                if (settingsRequireVideoReload)
                {
                    mediator.NotifyNewData(new RecordingsNeedsRestartNotification());
                }

                await imageSettingsApplier.ApplyImageSettingsAsync(imageSettings);
                // Success removes every name in this batch, including names that another
                // still-pending call added.
                RemoveFirstImageSettings(imageSettings);

                if (settingsRequireVideoReload)
                {
                    mediator.NotifyNewData(new VideoNeedsReloadNotification());
                }
            }
            catch (VapixException e)
            {
                // Only VapixException is handled here; other failures from the applier reach the
                // caller, and no video-reload notification is sent.
                Log.Warn($"Failed to set image settings. {e}.");

                if (revertOnError)
                {
                    revertImageSettingsAction();
                    RemoveFirstImageSettings(imageSettings);
                }

                imageSettingsErrorHandler.NotifyError();
            }
        }

        private void RemoveFirstImageSettings(NameValueCollection imageSettings)
        {
            lock (collectionLock)
            {
                foreach (string key in imageSettings)
                {
                    firstImageSettings.Remove(key);
                }
            }
        }

        /// <summary>
        /// Returns true if at least one name was not already pending, and adds each such name to
        /// the list.
        /// </summary>
        private bool ShouldRevertOnError(IEnumerable imageSettings)
        {
            bool result = false;
            foreach (string key in imageSettings)
            {
                lock (collectionLock)
                {
                    if (!firstImageSettings.Contains(key))
                    {
                        firstImageSettings.Add(key);
                        result = true;
                    }
                }
            }

            return result;
        }
    }
}
