/*
 * Drives one live thumbnail's video by adding thumbnail rules to the shared video control base.
 * Streaming may start only while the shared show-video-in-thumbnails setting is on: selecting the
 * thumbnail starts live view then, and toggling the setting starts or stops it for every loaded
 * thumbnail through the display service event. While loaded it also listens for selected-image
 * changes for its camera and restarts the stream. The stream configuration asks the live image
 * service for the selected image index and builds the default profile name from it. View-mode
 * collections are recreated whenever the dewarp transform changes.
 */
using System;
using System.Threading.Tasks;
using ValleRa;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Devices.LensParam;
using CameraCompanion.Devices.Name;
using CameraCompanion.Devices.Ptz;
using CameraCompanion.Devices.Status;
using CameraCompanion.Media.Status;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using CameraCompanion.LiveView.Private;
using Telvonex.Core.Threading;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Media;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;
using AsyncLock = Telvonex.Core.Threading.AsyncLock;

namespace CameraCompanion.LiveView.Thumbnails.Private
{
    internal class ThumbnailVideoControlViewModel : VideoControlViewModelBase, IThumbnailVideoControlViewModel
    {
        private readonly IThumbnailDisplayService thumbnailDisplayService;
        private readonly Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> provider;
        private readonly ILiveImageService liveImageService;
        private readonly ISelectedImageChangeNotifier selectedImageChangeNotifier;
        private IDisposable selectedImageChangedSubscription;
        /// <summary>
        /// Serializes the event subscription in OnLoadedAsync with the view-mode disposal and
        /// unsubscription in OnUnloadedAsync when the two overlap.
        /// </summary>
        private readonly AsyncLock loadingLock = new AsyncLock();
        private readonly PropertyObserver<ICameraStatusControlViewModel> statusObserver;
        private readonly string viewModeIdentifier;

        public ThumbnailVideoControlViewModel(
            VideoControlViewModelParameters parameters,
            IStreamingSessionService streamingSessionService,
            IPtzCapabilitiesCache ptzCapabilitiesCache,
            Cameras.TiltOrientations.ITiltOrientationService tiltOrientationService,
            ICameraStatusControlViewModel cameraStatusControlViewModel,
            IUrlBuilder urlBuilder,
            IDefaultStreamProfileService defaultStreamProfileNameBuilder,
            IReconnectionTimer reconnectionTimer,
            IThumbnailDisplayService thumbnailDisplayService,
            IDeviceStatusService deviceStatusService,
            ITurnVideoTimeoutService turnVideoTimeoutService,
            Func<ViewModeCollectionViewModelParameters, IViewModeCollectionViewModel> provider,
            INativeImageHeightCache nativeImageHeightCache,
            ILensProfileCache lensProfileCache,
            ICloudBridgeService cloudBridgeService,
            INameService nameService,
            ILiveImageService liveImageService,
            ISelectedImageChangeNotifier selectedImageChangeNotifier)
            : base(parameters, streamingSessionService, ptzCapabilitiesCache, tiltOrientationService,
            cameraStatusControlViewModel, urlBuilder, defaultStreamProfileNameBuilder, reconnectionTimer, deviceStatusService, turnVideoTimeoutService, nativeImageHeightCache, lensProfileCache, cloudBridgeService, nameService)
        {
            this.thumbnailDisplayService = thumbnailDisplayService;
            this.provider = provider;
            this.liveImageService = liveImageService;
            this.selectedImageChangeNotifier = selectedImageChangeNotifier;

            this.statusObserver = new PropertyObserver<ICameraStatusControlViewModel>(this.CameraStatusControlViewModel);
            // Any change to the camera status, showing-video or waiting flags re-announces every
            // property of this view model.
            this.statusObserver.RegisterHandler(scv => scv.Status, a => this.NotifyAllPropertiesChanged());
            this.statusObserver.RegisterHandler(scv => scv.IsShowingVideo, a => this.NotifyAllPropertiesChanged());
            this.statusObserver.RegisterHandler(scv => scv.IsWaiting, a => this.NotifyAllPropertiesChanged());

            this.viewModeIdentifier = parameters.ViewModeIdentifier;
            // Read by GetLiveViewConfigAsync, so thumbnail streams are requested with audio
            // disabled.
            this.AudioDisabled = true;
        }

        public IViewModeCollectionViewModel ViewModeCollectionViewModel
        {
            get => this.Get<IViewModeCollectionViewModel>();
            private set => this.Set(value);
        }

        /// <inheritdoc />
        public bool IsMultipleStreamsAllowed => this.thumbnailDisplayService.ShowVideoInThumbnails;

        /// <inheritdoc />
        public bool IsSelected
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);

                // Starting happens only when selecting and allowed; with video in thumbnails
                // turned off, selecting a thumbnail starts nothing. Clearing the selection starts
                // nothing either, and the start task is not awaited.
                if (this.IsAllowedToStart && value)
                {
                    this.StartLiveViewAsync().FailOnFaulted();
                }

                this.NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Ties the base class's start permission to the show-video-in-thumbnails setting.
        /// </summary>
        protected override bool IsAllowedToStart => IsMultipleStreamsAllowed;

        /// <summary>
        /// Starts the LiveView asynchronously
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            using (await this.loadingLock.LockAsync())
            {
                this.thumbnailDisplayService.VideoInThumbnailsChanged += OnVideoInThumbnailsChanged;
            }

            // Any earlier subscription is disposed before a new one is made, so repeated loads
            // keep a single subscription.
            this.selectedImageChangedSubscription?.Dispose();
            this.selectedImageChangedSubscription = this.selectedImageChangeNotifier
                .SelectedImageChanged
                .Where(x => x.CameraId == Camera.Id).
                Subscribe(OnSelectedImageChanged);

            // The base load runs after both subscriptions exist.
            await base.OnLoadedAsync();
        }

        /// <summary>
        /// Stops the LiveView asynchronously
        /// </summary>
        public override async Task OnUnloadedAsync()
        {
            using (await this.loadingLock.LockAsync())
            {
                // The view-mode collection is disposed and cleared under the same lock that guards
                // the event subscription.
                this.ViewModeCollectionViewModel?.Dispose();
                this.ViewModeCollectionViewModel = null;

                this.thumbnailDisplayService.VideoInThumbnailsChanged -= OnVideoInThumbnailsChanged;
            }

            // Selected-image changes stop restarting the stream before the base class unloads.
            this.selectedImageChangedSubscription?.Dispose();

            await base.OnUnloadedAsync();
        }

        protected override void OnDewarpTransformChanged(IDewarpingTransform dewarpingTransform)
        {
            // The previous collection is disposed first; a null transform leaves no collection,
            // otherwise a new one is built with the camera id, tilt orientation and view-mode
            // identifier, and NotifyAllPropertiesChanged as its callback.
            this.ViewModeCollectionViewModel?.Dispose();
            this.ViewModeCollectionViewModel = dewarpingTransform == null
                            ? null
                            : this.provider.Invoke(new ViewModeCollectionViewModelParameters(this.Camera.Id, this.TiltOrientation, dewarpingTransform, true, this.viewModeIdentifier, this.NotifyAllPropertiesChanged));
        }

        protected override async Task<LiveViewConfig> GetLiveViewConfigAsync(StreamProfileQuality streamProfileQuality)
        {
            // The same image index selects the default profile name, cast to uint, and is stored
            // in the config. For example, index 2 gives the default profile name for this quality,
            // serial number and image 2, and a config carrying 2.
            var imageIndex = await this.liveImageService.GetSelectedImageIndexAsync(Camera.Id);
            return new LiveViewConfig(
                new LiveMediaConfiguration(
                 DefaultStreamProfileService.GetDefaultProfileName(streamProfileQuality, Camera.SerialNumber, (uint)imageIndex),
                    audioDisabled: this.AudioDisabled), imageIndex);
        }

        private void OnVideoInThumbnailsChanged(object sender, VideoInThumbnailsEventArgs e)
        {
            // Turning video on marks the camera as connecting before starting. Turning it off
            // stops first, then reports that streaming is not allowed, so the status shown matches
            // the stopped stream.
            if (e.ShowVideo)
            {
                this.CameraStatusControlViewModel.ReportConnecting();
                this.StartLiveViewAsync().FailOnFaulted();
            }
            else
            {
                this.StopLiveView();
                this.CameraStatusControlViewModel.ReportNoStreamingAllowed();
            }
            this.NotifyAllPropertiesChanged();
        }

        private void OnSelectedImageChanged(SelectedImageChangeNotification notification)
        {
            // Stops and then starts again without awaiting, rebuilding the stream for this camera
            // after its selected image changes.
            this.StopLiveView();
            this.StartLiveViewAsync().FailOnFaulted();
        }
    }
}
