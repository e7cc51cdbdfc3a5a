/*
 * Runs the image settings dialog for one camera. It builds every settings group view model from
 * the injected factories, sorts them by group and tracks which one is visible. It opens a low- and
 * a high-quality live stream into one shared video view model. A mediator notification that video
 * needs reloading, throttled to 50 ms, closes those streams, may restart recordings, and reopens
 * them. An async lock keeps that restart from overlapping the stream close during unload.
 * OnUnloaded disposes the reload subscription; OnUnloadedAsync closes the streams.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.Ptz;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask;
using CameraCompanion.Cameras.VideoSourceProvider;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.UI.Controls;
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Video.VideoViewModels;
using Common.Help;
using Common.Mediating;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System.Threading;
using Telvonex.Vapix;
using CameraCompanion.Video.Streaming;
using CameraCompanion.Settings;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ImageSettingsDialogViewModel : ConsistentDialogViewModelBase, IImageSettingsDialogViewModel
    {
        private readonly Camera camera;
        private readonly IRecordingsRestarter recordingsRestarter;
        private readonly IConnectionPointProvider connectionPointProvider;
        private readonly IDisposable videoNeedsReloadSubscription;
        private readonly IVideoSourceProviderService videoSourceProviderService;
        /// <summary>
        /// Held by both the reload restart and OnUnloadedAsync, so a close-then-reopen cycle can
        /// never interleave with the final stream close.
        /// </summary>
        private readonly AsyncLock restartStreamLock = new AsyncLock();
        private readonly IMechanicalPtzCommands mechanicalPtzCommands;

        public ImageSettingsDialogViewModel(
            Camera camera,
            ImageSettingsGroupParameters imageSettingsGroupParameters,
            IHelpService helpService,
            IImageSettingsDialogSettings dialogSettings,
            Func<ISmoothVideoViewModel> smoothVideoViewModelProvider,
            IEnumerable<Func<ImageSettingsGroupParameters, IImageSettingsGroupViewModel>> providers,
            IConnectionPointProvider connectionPointProvider,
            IMediator mediator,
            IVideoSourceProviderService videoSourceProviderService,
            IRecordingsRestarter recordingsRestarter,
            Func<Camera, IMechanicalPtzCommands> mechanicalPtzCommandsProvider) 
            : base(dialogSettings, helpService, HelpId.ImageSettingsWindow)
        {
            this.camera = camera;
            this.connectionPointProvider = connectionPointProvider;
            this.videoSourceProviderService = videoSourceProviderService;
            this.recordingsRestarter = recordingsRestarter;
            // Built once for this camera; PtzMouseInteraction decides whether the view gets these
            // commands.
            mechanicalPtzCommands = mechanicalPtzCommandsProvider(camera);
            // Stays identity until a connection point callback reports a transformation for an
            // opened stream.
            VideoTransformationMatrix = Matrix.Identity;

            SmoothVideoViewModel = smoothVideoViewModelProvider();

            // Every factory receives the same parameters object; sorting by ImageSettingsGroup
            // fixes the tab order whatever the registration order.
            ImageSettingsGroupViewModels = providers
                .Select(provider => provider(imageSettingsGroupParameters))
                .OrderBy(viewModel => viewModel.ImageSettingsGroup)
                .ToImmutableArray();

            // First() throws if no factory yields a PrivacyMaskSettingsGroupViewModel, so that
            // group must be registered; it also guarantees the list below is non-empty.
            PrivacyMaskViewModel = ImageSettingsGroupViewModels
                .OfType<PrivacyMaskSettingsGroupViewModel>()
                .First();

            // Throttle forwards only the last notification after 50 ms of quiet, e.g. three
            // notifications 10 ms apart cause one restart; the restart task is started from the
            // callback, not awaited here.
            videoNeedsReloadSubscription = mediator
                .DataObservable<VideoNeedsReloadNotification>()
                .Throttle(TimeSpan.FromMilliseconds(50))
                .Subscribe(_ => RestartLiveViewAndRecordingsAsync().FailOnFaulted());

            // Goes through the setter, so the first sorted group gets OnContentShown at once; the
            // old value is null, so no hide runs.
            SelectedImageSettingsGroupViewModel = ImageSettingsGroupViewModels.FirstOrDefault();
        }

        public ISmoothVideoViewModel SmoothVideoViewModel { get; }

        public IImmutableList<IImageSettingsGroupViewModel> ImageSettingsGroupViewModels { get; }

        public IImageSettingsGroupViewModel SelectedImageSettingsGroupViewModel
        {
            get { return Get<IImageSettingsGroupViewModel>(); }
            set
            {
                // Must run before Set, because afterwards the getter returns the new group and the
                // old one would never be told it was hidden.
                SelectedImageSettingsGroupViewModel?.OnContentHidden(this);
                Set(value);
                value?.OnContentShown(this);
            }
        }
        public ICommand PtzCenterOnPointCommand { get => Get<ICommand>(); private set => Set(value); }
        public ICommand PtzZoomCommand { get => Get<ICommand>(); private set => Set(value); }
        public ICommand PtzPanTiltCommand { get => Get<ICommand>(); private set => Set(value); }
        public Matrix VideoTransformationMatrix { get => Get<Matrix>(); private set => Set(value); }
        public bool IsRecordingsRestarting { get => Get<bool>(); private set => Set(value); }

        public PrivacyMaskSettingsGroupViewModel PrivacyMaskViewModel { get; }

        public bool PtzMouseInteraction
        {
            get => Get<bool>();
            set
            {
                // Enabling binds the camera's PTZ command objects and turns their support flags
                // on; disabling nulls the bound commands so the view has nothing to invoke, and
                // turns the flags off.
                if (value)
                {
                    PtzCenterOnPointCommand = mechanicalPtzCommands.CenterOnPointCommand;
                    PtzZoomCommand = mechanicalPtzCommands.ZoomCommand;
                    PtzPanTiltCommand = mechanicalPtzCommands.PanTiltCommand;
                    mechanicalPtzCommands.HasPtzSupport = true;
                    mechanicalPtzCommands.HasZoomSupport = true;
                }
                else
                {
                    PtzCenterOnPointCommand = null;
                    PtzZoomCommand = null;
                    PtzPanTiltCommand = null;
                    mechanicalPtzCommands.HasPtzSupport = false;
                    mechanicalPtzCommands.HasZoomSupport = false;
                }

                // Stored only after the commands and flags are updated.
                Set(value);
            }
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();

            // Stream start runs concurrently with each group's own load; inside it, the low stream
            // opens before the high one.
            await Task.WhenAll(
                new[] { StartStreamsAsync() }
                .Concat(ImageSettingsGroupViewModels.Select(viewModel => viewModel.OnLoadedAsync()))
                .ToArray());
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            // Gives the visible group the same hidden notification it gets when the user switches
            // groups.
            SelectedImageSettingsGroupViewModel?.OnContentHidden(this);
            // Stops new reload notifications; a restart already running continues, which is why
            // OnUnloadedAsync waits on the lock.
            videoNeedsReloadSubscription.Dispose();
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();

            await Task.WhenAll(
                ImageSettingsGroupViewModels
                    .Select(viewModel => viewModel.OnUnloadedAsync())
                    .ToArray());

            // Waits for any in-progress restart to finish before the streams are closed for good.
            using var _ = await restartStreamLock.LockAsync(CancellationToken.None);
            await SmoothVideoViewModel.CloseStreamsAsync();
        }

        private async Task StartStreamsAsync()
        {
            await OpenStreamAsync(StreamProfileQuality.Low);
            await OpenStreamAsync(StreamProfileQuality.High);
        }

        private async Task OpenStreamAsync(StreamProfileQuality quality)
        {
            // Both qualities write the same VideoTransformationMatrix through this callback, so
            // whichever stream reports last sets it.
            var connectionPoint = connectionPointProvider.GetLiveConnectionPoint(
                camera, 
                quality, 
                matrix => VideoTransformationMatrix = matrix);

            await SmoothVideoViewModel.OpenStreamAsync(
                camera, 
                connectionPoint,
                VideoFeatures.None,
                CancellationToken.None);
        }

        private async Task RestartLiveViewAndRecordingsAsync()
        {
            using var _ = await restartStreamLock.LockAsync(CancellationToken.None);

            await SmoothVideoViewModel.CloseStreamsAsync();

            // Recordings are restarted only when the video source provider returns a serial number
            // that differs, by case-sensitive ordinal comparison, from the camera's own; equal
            // serials go straight to reopening the streams.
            var videoSourceSerialNumber = await videoSourceProviderService.GetAsync(camera.SerialNumber, CancellationToken.None);

            if (!((string)videoSourceSerialNumber).Equals((string)camera.SerialNumber, StringComparison.Ordinal))
            {
                try
                {
                    // Exposes the busy state to the view; the finally block clears it whether the
                    // restart succeeds or throws.
                    IsRecordingsRestarting = true;

                    await recordingsRestarter.RestartRecordingsAsync(camera, CancellationToken.None);
                }
                catch (VapixException e)
                {
                    // VAPIX and repairable configuration failures are only logged, so the streams
                    // still reopen; any other exception escapes, skips StartStreamsAsync and
                    // leaves the streams closed, while the using still releases the lock.
                    Log.Warn($"Failed to restart recording for {camera.SerialNumber}. {e}.");
                }
                catch (RepairableConfigurationException e)
                {
                    // Could not restart recording, the camera might not support resolution for recording.
                    Log.Warn($"Failed to restart recording for {camera.SerialNumber}. {e}.");
                }
                finally
                {
                    IsRecordingsRestarting = false;
                }
            }

            // Reopens low then high quality.
            await StartStreamsAsync();
        }
    }
}
