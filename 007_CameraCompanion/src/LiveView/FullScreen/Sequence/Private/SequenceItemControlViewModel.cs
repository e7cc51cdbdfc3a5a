/*
 * Drives one cell of the full-screen split or sequence grid. SequenceItemParameters bundles the
 * camera, stream quality, grid size and cell index. OnLoaded builds the cell's video control
 * through the injected factory; no control is built for an EmptyCamera. The cell then tracks
 * renames of its camera and pauses the cursor-hide timer while the context menu is open. It
 * applies the stretch setting except for corridor or panorama resolutions. StartStreaming should
 * follow OnLoaded, and Dispose ends the rename subscription.
 */
using System;
using System.Reactive.Linq;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Name;
using CameraCompanion.LiveView.Private;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;

namespace CameraCompanion.LiveView.FullScreen.Sequence.Private
{
    class SequenceItemParameters
    {
        public SequenceItemParameters(
            StreamProfileQuality quality,
            SequenceWindowCommands sequenceWindowCommands,
            Camera camera,
            uint actualRows,
            uint actualColumns,
            uint index)
        {
            // Camera and commands must not be null, while quality and the grid numbers are not
            // checked.
            Parameter.RequiresNotNull(sequenceWindowCommands);
            Parameter.RequiresNotNull(camera);

            Camera = camera;
            Quality = quality;
            Commands = sequenceWindowCommands;
            ActualRows = actualRows;
            ActualColumns = actualColumns;
            Index = index;
        }

        public Camera Camera { get; }
        public StreamProfileQuality Quality { get; }
        public SequenceWindowCommands Commands { get; }
        public uint ActualRows { get; }
        public uint ActualColumns { get; }
        public uint Index { get; }
    }

    class SequenceItemControlViewModel : ViewModelBase, ISequenceItemControlViewModel
    {
        private readonly SequenceItemParameters parameters;
        private readonly IMouseCursorHandler mouseCursorHandler;
        /// <summary>
        /// Factory that builds the cell's video control from its parameters.
        /// </summary>
        private readonly Func<VideoControlViewModelParameters, IMainVideoControlViewModel> sequenceCameraControlProvider;
        private readonly ICameraService cameraService;
        private readonly IVideoStretchSetting videoStretchSetting;
        private readonly IResolutionFormatLookup resolutionFormat;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;
        private readonly Camera selectedCamera;
        private readonly IDisposable renameSubscription;

        public SequenceItemControlViewModel(
            SequenceItemParameters parameters,
            IMouseCursorHandler mouseCursorHandler,
            Func<VideoControlViewModelParameters, IMainVideoControlViewModel> cameraControlProvider,
            ICameraService cameraService,
            IVideoStretchSetting videoStretchSetting,
            IResolutionFormatLookup resolutionFormat,
            IOverlayViewModel overlayViewModel,
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder,
            INameService nameService)
        {
            Parameter.RequiresNotNull(parameters);
            this.parameters = parameters;
            this.mouseCursorHandler = mouseCursorHandler;
            sequenceCameraControlProvider = cameraControlProvider;
            this.cameraService = cameraService;
            this.videoStretchSetting = videoStretchSetting;
            this.resolutionFormat = resolutionFormat;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            SequenceWindowCommands = parameters.Commands;
            selectedCamera = parameters.Camera;
            OverlayViewModel = overlayViewModel;

            // CameraName is set only here, so it stays unset until the observable emits a name for
            // this cell's camera id.
            renameSubscription = nameService
                .CameraNameObservable
                .Where(n => n.CameraId == parameters.Camera.Id)
                .Subscribe(n => CameraName = n.Name);
        }

        public IOverlayViewModel OverlayViewModel
        {
            get => Get<IOverlayViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Reads the live camera count on each access, and no change notification is raised for it.
        /// </summary>
        public int CameraCount => cameraService.Cameras.Count;
        public CameraId CameraId => selectedCamera.Id;

        public string CameraName
        {
            get => Get<string>();
            private set => Set(value);
        }

        public IMainVideoControlViewModel VideoControlViewModel
        {
            get => Get<IMainVideoControlViewModel>();
            private set => Set(value);
        }

        public bool IsContextMenuOpen
        {
            get => Get<bool>();
            set
            {
                // An open menu stops the hide timer so the cursor stays visible, and closing the
                // menu starts it again.
                UpdateMouseCursorState(value);
                Set(value);
            }
        }

        public SequenceWindowCommands SequenceWindowCommands { get; }

        public bool IsStretchingVideo
        {
            get => Get<bool>();
            set
            {
                if (VideoControlViewModel != null)
                {
                    // For example, a value of true with a panorama resolution leaves the video
                    // unstretched, while this property still stores true.
                    VideoControlViewModel.IsStretchingVideo = !resolutionFormat.IsCorridorOrPanorama(VideoControlViewModel.Resolution) && value;
                }

                Set(value);
            }
        }

        public override void OnLoaded()
        {
            if (selectedCamera != null)
            {
                // The result is null for an EmptyCamera, which leaves the cell without video.
                VideoControlViewModel = CreateVideoControlViewModel(selectedCamera);
            }

            // This runs after the control is created because creation sets stretching without the
            // corridor or panorama rule, and this setter applies that rule.
            IsStretchingVideo = videoStretchSetting.Value;
        }

        public void StartStreaming()
        {
            // The null check makes this a no-op before OnLoaded and for an empty cell.
            if (VideoControlViewModel != null)
            {
                VideoControlViewModel.IsStreamingEnabled = true;
            }
        }

        public void Dispose()
        {
            renameSubscription?.Dispose();
        }

        private IMainVideoControlViewModel CreateVideoControlViewModel(Camera camera)
        {
            if (camera is FullScreen.Private.EmptyCamera)
            {
                return null;
            }

            // The cell identity comes from the grid's rows and columns plus this cell's index.
            var areaIdentity = viewModeAreaIdentityBuilder.ToSplitAndSequenceIdentifier(parameters.ActualRows, parameters.ActualColumns, parameters.Index);
            var viewModel = sequenceCameraControlProvider(new VideoControlViewModelParameters(camera, parameters.Quality, areaIdentity, false, false, false, true, true));

            // Sequence cells play muted.
            viewModel.Volume = 0;
            viewModel.ReuseControl = true;
            viewModel.IsStretchingVideo = videoStretchSetting.Value;

            return viewModel;
        }

        private void UpdateMouseCursorState(bool contextMenuIsOpen)
        {
            if (contextMenuIsOpen)
            {
                mouseCursorHandler.StopHideCursorTimer();
            }
            else
            {
                mouseCursorHandler.StartHideCursorTimer();
            }
        }
    }
}
