/*
 * Supplies the images a camera offers for live view and remembers which one the user picked. Image
 * lists come from the image parameter cache and are filtered to enabled images, sorted by index;
 * for a camera that is not a door station, or is not found, only the first of them is offered. The
 * selection is stored per camera in the user setting, keyed by the camera id string. A successful
 * selection writes the setting, publishes on SelectedImageChanged and records telemetry, while
 * reading a selection falls back to the first offered image, or index 0 when there is none.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Telemetry;
using Common;
using Common.Settings;
using Common.Telemetry;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [SingleInstance]
    internal sealed class LiveImageService : ILiveImageService, ISelectedImageChangeNotifier
    {
        private readonly ISelectedImageSetting selectedImageSetting;
        private readonly ICameraImageParameterCache cameraImageParameterCache;
        private readonly ICameraService cameraService;
        private readonly Devices.IProductTypeService productTypeService;
        /// <summary>
        /// A plain Subject keeps no history, so subscribers only see selections made after they
        /// subscribe.
        /// </summary>
        private readonly Subject<SelectedImageChangeNotification> selectedImageChangedSubject = new Subject<SelectedImageChangeNotification>();

        public LiveImageService(
            ISelectedImageSetting selectedImageSetting,
            ICameraImageParameterCache cameraImageParameterCache,
            ICameraService cameraService,
            Devices.IProductTypeService productTypeService)
        {
            this.selectedImageSetting = selectedImageSetting;
            this.cameraImageParameterCache = cameraImageParameterCache;
            this.cameraService = cameraService;
            this.productTypeService = productTypeService;
        }

        public IObservable<SelectedImageChangeNotification> SelectedImageChanged => selectedImageChangedSubject;

        public Task<IImmutableList<Image>> GetImagesAsync(CameraId cameraId)
        {
            return InternalGetImagesAsync(cameraId);
        }

        public async Task<ImageIndex> GetSelectedImageIndexAsync(CameraId cameraId)
        {
            var cameraIdString = cameraId.ToString();
            // A stored choice is returned directly, without fetching the camera's images.
            var selectedImage = selectedImageSetting.Value.List.FirstOrDefault(i => i.CameraId == cameraIdString);
            if (selectedImage != null)
                return (ImageIndex)selectedImage.ImageIndex;

            var images = await InternalGetImagesAsync(cameraId);
            // With no offered images, index 0 is returned rather than failing.
            if (images.IsEmpty())
                return (ImageIndex)0u;

            return images.First().Index;
        }

        public async Task<bool> SetSelectedImageIndexAsync(CameraId cameraId, ImageIndex imageIndex)
        {
            // Only indices in the offered list are accepted, which rules out disabled images and,
            // for non-door-station cameras, every image after the first. Example: a door station
            // with enabled images 0 and 2 rejects index 1 and leaves the setting unchanged.
            if ((await InternalGetImagesAsync(cameraId)).All(i => i.Index != imageIndex))
            {
                TrackUsage(imageIndex, false);
                return false;
            }

            // The setting is written before the notification, so a subscriber that reads the
            // selection back gets the new index.
            WriteSetting(cameraId, imageIndex);

            selectedImageChangedSubject.OnNext(new SelectedImageChangeNotification(cameraId, imageIndex));
            TrackUsage(imageIndex, true);

            return true;
        }

        private async Task<IImmutableList<Image>> InternalGetImagesAsync(CameraId cameraId)
        {
            var images = await cameraImageParameterCache.GetCameraImagesAsync(cameraId);
            if (images.IsEmpty())
            {
                Log.Warn($"Could not fetch images for {cameraId}");
                return ImmutableArray<Image>.Empty;
            }

            // Example: images 2 (enabled), 0 (disabled) and 1 (enabled) become [1, 2].
            IImmutableList<Image> enabledImages = images.Where(source => source.IsEnabled).OrderBy(source => source.Index).ToImmutableArray();
            // Collapsing to the first enabled image means the lowest enabled index, because the
            // list is already sorted.
            if (enabledImages.Count > 1 && IsCameraBlacklisted(cameraId))
            {
                return ImmutableArray.Create(enabledImages.First());
            }

            // An empty list after filtering is still returned; the warning is the only sign of it.
            if (enabledImages.IsEmpty())
            {
                Log.Warn($"No enabled images for {cameraId}");
            }

            return enabledImages;
        }

        private void WriteSetting(CameraId cameraId, ImageIndex imageIndex)
        {
            var settingsList = selectedImageSetting.Value.List;
            var cameraIdString = cameraId.ToString();
            var existingImageSetting = settingsList.FirstOrDefault(i => i.CameraId == cameraIdString);

            if (existingImageSetting == null)
            {
                // An entry is added only when none exists for this camera id, so this method never
                // creates a second entry for the same camera.
                settingsList.Add(new SelectedImage
                {
                    CameraId = cameraIdString,
                    ImageIndex = (uint) imageIndex
                });
            }
            else
            {
                existingImageSetting.ImageIndex = (uint) imageIndex;
            }

            // The modified list is wrapped in a new SerializableList and assigned, so the change
            // goes through the setting's Value setter.
            selectedImageSetting.Value = new SerializableList<SelectedImage>(settingsList);
        }

        private static void TrackUsage(ImageIndex imageIndex, bool isSuccessful)
        {
            // The event records the requested index and whether the selection was accepted.
            var trackData = TrackData.Create()
                .AddImageIndex(imageIndex)
                .Add("Success", isSuccessful);
            Track.Event(TelemetryCategory.Usage, TelemetryLabel.ImageSelection, trackData);
        }

        private bool IsCameraBlacklisted(CameraId cameraId)
        {
            var camera = cameraService.TryGetCamera(cameraId);
            // A camera the service cannot find is treated as blacklisted and limited to one image.
            if (camera == null)
                return true;

            return productTypeService.Get(camera.SerialNumber) != ProductType.DoorStation;
        }
    }
}
