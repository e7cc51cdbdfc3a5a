/*
 * Wraps one camera for the live thumbnail list by pairing it with a thumbnail video view model and
 * a name that follows renames. The constructor builds the video view model once through the
 * injected factory, at low stream and decoder quality with volume muted, and subscribes to name
 * changes for this camera only. Selection and streaming calls are forwarded to that video view
 * model. Dispose ends the name subscription.
 */
using System;
using TelvonexVideoElementLib;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using Telvonex.UI.Mvvm;
using System.Reactive.Linq;

namespace CameraCompanion.LiveView.Thumbnails.Private
{
    internal class LiveCameraViewModel : ViewModelBase, ILiveCameraViewModel
    {
        private readonly Func<VideoControlViewModelParameters, IThumbnailVideoControlViewModel> videoProvider;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;
        private readonly IDisposable renameSubscription;

        public LiveCameraViewModel(Camera camera,
            Func<VideoControlViewModelParameters, IThumbnailVideoControlViewModel> videoProvider,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder,
            INameService nameService)
        {
            this.videoProvider = videoProvider;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            // Camera must be assigned before UpdateVideo runs, because UpdateVideo reads
            // this.Camera.Id to build the view-mode identifier.
            this.Camera = camera;
            // Only name notifications whose CameraId matches this camera update CameraName; the
            // subscription is kept so Dispose can end it.
            renameSubscription = nameService.CameraNameObservable.Where(n => n.CameraId == camera.Id).Subscribe(n => CameraName = n.Name);
            this.UpdateVideo(this.Camera);
        }

        public Camera Camera { get; }

        /// <inheritdoc />
        public bool IsSelected
        {
            // Selection state lives in the video view model, so this getter requires UpdateVideo
            // to have set Video, which the constructor does.
            get => this.Video.IsSelected;
            set
            {
                this.Video.IsSelected = value;
                // All properties are re-announced because the video view model's own selection
                // handling may change more than this flag.
                this.NotifyAllPropertiesChanged();
            }
        }

        /// <inheritdoc />
        public string CameraName
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <inheritdoc />
        public IThumbnailVideoControlViewModel Video
        {
            get => this.Get<IThumbnailVideoControlViewModel>();
            private set => this.Set(value);
        }

        /// <inheritdoc />
        public CameraId CameraId => this.Camera.Id;

        /// <inheritdoc />
        public void StartStreaming()
        {
            this.Video.IsStreamingEnabled = true;
        }

        /// <inheritdoc />
        public void StopStreaming()
        {
            this.Video.IsStreamingEnabled = false;
        }

        /// <summary>
        /// Updates the video view model.
        /// </summary>
        private void UpdateVideo(Camera camera)
        {
            // The factory receives the camera, low stream profile quality and a global identifier
            // built from the camera id, plus the fixed flags shown.
            this.Video = this.videoProvider.Invoke(new VideoControlViewModelParameters(
                camera,
                StreamProfileQuality.Low,
                this.viewModeAreaIdentityBuilder.ToGlobalIdentifier(this.Camera.Id),
                true,
                false, false, false, false));

            // Thumbnails are muted and use the low H.264 quality mode regardless of the stream
            // settings requested above.
            this.Video.Volume = 0;
            this.Video.QualityMode = H264QualityMode.Low;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            renameSubscription?.Dispose();
        }

    }
}
