/*
 * Holds the state behind one tile of a full-screen split layout: which camera the tile shows, its
 * video view model and the menus tied to that camera. The constructor builds a selectable list of
 * all known cameras plus a trailing empty placeholder, marks the initial camera (or the
 * placeholder) as selected and subscribes to selection changes. OnLoadedAsync creates the video
 * view model for the selected camera, and each later selection rebuilds the video, door button,
 * custom action and image views for the new camera. Mouse moves and context-menu toggles drive the
 * shared cursor-hiding timer, and OnUnloaded disposes the per-camera view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Audio;
using CameraCompanion.LiveView.CustomActions;
using CameraCompanion.LiveView.DoorStation;
using CameraCompanion.LiveView.FullScreen.Private;
using CameraCompanion.LiveView.Joystick;
using CameraCompanion.LiveView.Light;
using CameraCompanion.LiveView.MechanicalPtz;
using CameraCompanion.LiveView.Private;
using CameraCompanion.Media;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.Video;
using CameraCompanion.Media.ViewModes;
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    /// <summary>
    /// Contains all the state and logic for a single split twindow item.
    /// </summary>
    internal class SplitItemControlViewModel : ViewModelBase, ISplitItemControlViewModel
    {
        /// <summary>
        /// Rows above this hide the high-quality option; for example, a 3-row layout collapses it
        /// and a 2-row layout shows it.
        /// </summary>
        private const int MaximumRowsAtHighQuality = 2;

        private readonly SplitItemParameters parameters;
        private readonly ICameraService cameraService;
        private readonly IMouseCursorHandler mouseCursorHandler;
        private readonly StreamProfileQuality quality;
        private readonly SelectableCollection<ISelectableCameraViewModel> selectableCameras;
        private readonly Func<VideoControlViewModelParameters, IMainVideoControlViewModel> videoControlProvider;
        private readonly Func<Camera, ICustomActionMenuItemViewModel> customActionMenuItemViewModelProvider;
        private readonly ICameraJoystickService cameraJoystickService;
        private readonly IFullScreenSettingsService fullScreenSettingsService;
        private readonly ILiveViewVolumeSetting liveViewVolumeSetting;
        private readonly IVideoStretchSetting videoStretchSetting;
        private readonly IResolutionFormatLookup resolutionFormat;
        private readonly Func<CameraId, IOpenDoorButtonViewModel> openDoorButtonViewModelProvider;
        private readonly IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder;
        /// <summary>
        /// Starts at the default point and is compared against each new mouse position so that only
        /// real movement shows the cursor.
        /// </summary>
        private Point lastMousePosition;

        public SplitItemControlViewModel(SplitItemParameters parameters, ICameraService cameraService,
            IMouseCursorHandler mouseCursorHandler, Func<VideoControlViewModelParameters, IMainVideoControlViewModel> videoControlProvider,
            Func<Camera, ISelectableCameraViewModel> selectableCameraProvider, IPtzPresetsMenuItemViewModel ptzPresetsControlViewModel, Func<Camera, ICustomActionMenuItemViewModel> customActionMenuItemViewModelProvider, ILightControlViewModel lightControlViewModel, 
            ICameraJoystickService cameraJoystickService, IFullScreenSettingsService fullScreenSettingsService, ILiveViewVolumeSetting liveViewVolumeSetting, IVideoStretchSetting videoStretchSetting,
            IResolutionFormatLookup resolutionFormat, IOverlayViewModel overlayViewModel, Func<CameraId, IOpenDoorButtonViewModel> openDoorButtonViewModelProvider, 
            IViewModeAreaIdentityBuilder viewModeAreaIdentityBuilder, ICameraImageSelectionViewModel cameraImageSelectionViewModel)
        {
            // Only parameters is checked here; the injected services are stored without checks.
            Parameter.RequiresNotNull( parameters);

            this.parameters = parameters;
            this.cameraService = cameraService;
            this.mouseCursorHandler = mouseCursorHandler;
            this.videoControlProvider = videoControlProvider;
            this.customActionMenuItemViewModelProvider = customActionMenuItemViewModelProvider;
            PtzPresetsControlViewModel = ptzPresetsControlViewModel;
            OverlayViewModel = overlayViewModel;
            LightControlViewModel = lightControlViewModel;
            this.cameraJoystickService = cameraJoystickService;
            this.fullScreenSettingsService = fullScreenSettingsService;
            this.liveViewVolumeSetting = liveViewVolumeSetting;
            this.videoStretchSetting = videoStretchSetting;
            this.resolutionFormat = resolutionFormat;
            this.openDoorButtonViewModelProvider = openDoorButtonViewModelProvider;
            this.viewModeAreaIdentityBuilder = viewModeAreaIdentityBuilder;
            CameraImageSelectionViewModel = cameraImageSelectionViewModel;

            quality = parameters.Quality;
            FullScreenWindowCommands = parameters.Commands;
            // The code-behind passes MouseEventArgs; any other parameter becomes null through the
            // as cast and ShowMouseCursor ignores it.
            MouseMoveCommand = new RelayCommand(p =>
            {
                ShowMouseCursor(p as MouseEventArgs);
            });

            var camera = parameters.InitialCamera;
            // Handler is attached after the list is built, so the initial selection goes through
            // no HandleCameraSelected pass.
            selectableCameras = ComposeSelectableCameras(camera, selectableCameraProvider);
            selectableCameras.SelectionChanged += HandleCameraSelected;

            // The video control view model is not built here; OnLoadedAsync creates it once the
            // view is loaded.
            CreateOpenDoorButtonViewModel(SelectedCamera.Camera);
            CreateCustomActionViewModel(SelectedCamera.Camera);
        }

        public ICameraImageSelectionViewModel CameraImageSelectionViewModel { get; }

        public IOverlayViewModel OverlayViewModel
        {
            get { return Get<IOverlayViewModel>(); }
            private set { Set(value); }
        }

        
        public Camera Camera
        {
            get { return SelectedCamera.Camera; }
        }

        public string SelectedCameraName
        {
            get
            {
                // The placeholder camera shows no name rather than whatever name its selectable
                // view model carries.
                if (Camera is EmptyCamera )
                    return String.Empty;

                return SelectedCamera.CameraName;
            }
        }

        public ICommand MouseMoveCommand
        {
            get;
        }

        public IMainVideoControlViewModel VideoControlViewModel
        {
            get
            {
                return Get<IMainVideoControlViewModel>();
            }
            private set
            {
                Set(value);
            }
        }

        public IEnumerable<ISelectableCameraViewModel> SelectableCameras
        {
            get
            {
                return selectableCameras;
            }
        }

        public bool IsFullScreenContextMenuOpen
        {
            get { return Get<bool>(); }
            set
            {
                // Each set toggles the hide-cursor timer: it stops a running timer and starts a
                // stopped one.
                UpdateMouseCursorState();

                if (value)
                {
                    // On opening the menu, the light control is refreshed for the current camera
                    // without awaiting, with faults routed through FailOnFaulted.
                    LightControlViewModel.UpdateCameraAsync(Camera).FailOnFaulted();
                    
                    if (!(Camera is EmptyCamera))
                    {
                        // Opening the menu on a real camera stores a 1x1 split holding just that
                        // camera.
                        fullScreenSettingsService.SaveSplitConfiguration(new List<Camera>
                            {
                                Camera
                            },
                            1, 1);
                    }
                }
            }
        }

        public ISelectableCameraViewModel SelectedCamera
        {
            get
            {
                // Single throws unless exactly one item is selected, so selection changes must
                // deselect the previous camera, as UpdateCameraSelection does.
                return selectableCameras.Single(camera => camera.IsSelected);
            }
        }

        public FullScreenWindowCommands FullScreenWindowCommands
        {
            get;
        }

        public bool IsStretchingVideo
        {
            get { return Get<bool>(); }
            set
            {
                if (VideoControlViewModel != null)
                {
                    // Stretching applies only when the resolution is neither corridor nor panorama
                    // and the requested value is true; a panorama camera stays unstretched even
                    // for true.
                    VideoControlViewModel.IsStretchingVideo = !resolutionFormat.IsCorridorOrPanorama(VideoControlViewModel.Resolution) & value;
                }

                Set(value);
            }
        }

        public Visibility HighQualityOptionVisibility
        {
            // Compares the actual row count with MaximumRowsAtHighQuality.
            get { return parameters.ActualRows > MaximumRowsAtHighQuality ? Visibility.Collapsed : Visibility.Visible; }
        }

        public IPtzPresetsMenuItemViewModel PtzPresetsControlViewModel
        {
            get;
        }

        public ICustomActionMenuItemViewModel CustomActionMenuItemViewModel
        {
            get
            {
                return Get<ICustomActionMenuItemViewModel>();
            }
            private set
            {
                Set(value);
            }
        }

        public ILightControlViewModel LightControlViewModel
        {
            get;
        }

        public IOpenDoorButtonViewModel OpenDoorButtonViewModel
        {
            get
            {
                return Get<IOpenDoorButtonViewModel>();
            }
            private set
            {
                Set(value);
            }
        }

        public int CameraCount
        {
            get
            {
                return cameraService.Cameras.Count;
            }
        }

        /// <summary>
        /// Order matters: the video view model and images are created for the selected camera
        /// before the stored stretch setting is applied through IsStretchingVideo, whose setter
        /// needs VideoControlViewModel to be set.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            if (SelectedCamera != null)
            {
                await CreateVideoControlViewModelAsync(SelectedCamera.Camera);
                await CameraImageSelectionViewModel.LoadImagesAsync(SelectedCamera.Camera);
            }

            IsStretchingVideo = videoStretchSetting.Value;
        }

        /// <summary>
        /// Disposes the image selection, the current custom action menu and every selectable
        /// camera, including the empty placeholder.
        /// </summary>
        public override void OnUnloaded()
        {
            CameraImageSelectionViewModel.Dispose();
            CustomActionMenuItemViewModel?.Dispose();

            foreach (var camera in selectableCameras)
            {
                camera.Dispose();
            }
        }

        /// <summary>
        /// Does nothing while no video control exists, as for the empty camera or before
        /// OnLoadedAsync has created one.
        /// </summary>
        public void StartStreaming()
        {
            if (VideoControlViewModel != null)
            {
                VideoControlViewModel.IsStreamingEnabled = true;
            }
        }

        private SelectableCollection<ISelectableCameraViewModel> ComposeSelectableCameras(Camera initialCamera,
            Func<Camera, ISelectableCameraViewModel> selectableCameraProvider)
        {
            // One selectable item per known camera, selected when it equals the initial camera;
            // with a null initial camera none of them is selected.
            var cameras = cameraService.Cameras.Select(camera =>
            {
                var selectableCamera = selectableCameraProvider(camera);
                selectableCamera.IsSelected = camera.Equals(initialCamera);

                return selectableCamera;
            }).ToList();

            // The placeholder always comes last and is selected only when no real camera matched,
            // so an unknown or null initial camera still leaves one item selected for
            // SelectedCamera.
            var emptyCamera = selectableCameraProvider(new EmptyCamera());
            emptyCamera.IsSelected = !cameras.Any(camera => camera.IsSelected);
            cameras.Add(emptyCamera);

            return new SelectableCollection<ISelectableCameraViewModel>(cameras);
        }

        private void ShowMouseCursor(MouseEventArgs mouseEventArgs)
        {
            if (mouseEventArgs == null)
                return;

            // Position is taken relative to the view's element, so equal points mean no movement
            // inside this tile.
            var currentMousePosition = mouseEventArgs.GetPosition(View.Element);

            // Two events at (10, 20) in a row show the cursor only for the first; an event at (11,
            // 20) shows it again.
            if (lastMousePosition != currentMousePosition)
            {
                mouseCursorHandler.ShowMouseCursor();
            }

            lastMousePosition = currentMousePosition;
        }

        private void UpdateMouseCursorState()
        {
            if (mouseCursorHandler.IsTimerActive())
            {
                mouseCursorHandler.StopHideCursorTimer();            
            }
            else
            {
                mouseCursorHandler.StartHideCursorTimer();
            }
        }

        private void HandleCameraSelected(object sender, SelectionStateChangedEventArgs e)
        {
            // Other items are deselected first so that SelectedCamera, which uses Single, finds
            // one selected item in the steps below.
            UpdateCameraSelection(e.SelectableItem);

            // Falls back to the placeholder camera when the item is not a camera view model, which
            // clears the video and menus.
            var camera = (e.SelectableItem as ISelectableCameraViewModel)?.Camera ?? new EmptyCamera();

            // Not awaited; faults are routed through FailOnFaulted while the synchronous steps
            // continue.
            CreateVideoControlViewModelAsync(camera).FailOnFaulted();
            CreateOpenDoorButtonViewModel(camera);
            CreateCustomActionViewModel(camera);
            CameraImageSelectionViewModel.LoadImagesAsync(camera).FailOnFaulted();

            // Raises change notification for every property so bindings such as Camera and
            // SelectedCameraName follow the new selection.
            NotifyAllPropertiesChanged();
        }

        private void CreateOpenDoorButtonViewModel(Camera camera)
        {
            // The empty camera gets no door button, so the binding receives null.
            OpenDoorButtonViewModel = camera is EmptyCamera ? null : openDoorButtonViewModelProvider(camera.Id);
        }

        private void CreateCustomActionViewModel(Camera camera)
        {
            // The previous menu is disposed before it is replaced; the setter then raises the
            // change.
            CustomActionMenuItemViewModel?.Dispose();
            CustomActionMenuItemViewModel = camera is EmptyCamera ? null : customActionMenuItemViewModelProvider(camera);
        }

        private async Task CreateVideoControlViewModelAsync(Camera camera)
        {
            // For the empty camera the video is cleared and PTZ capabilities reset with null
            // before returning.
            if (camera is EmptyCamera)
            {
                VideoControlViewModel = null;
                PtzPresetsControlViewModel.UpdatePtzCapabilities(null);
                return;
            }

            PtzPresetsControlViewModel.UpdatePtzCapabilities(camera);

            // Only a single-row layout keeps sound and joystick control: with ActualRows 1 the
            // volume comes from the live view setting and the joystick targets this camera, with 2
            // or more rows the volume is 0.
            var mute = !(parameters.ActualRows == 1);

            if (parameters.ActualRows == 1)
            {
                cameraJoystickService.SetCamera(camera);
            }

            // The view mode area identity is built from rows, columns and this tile's index, so
            // tiles at different positions get different identifiers.
            VideoControlViewModel = videoControlProvider(new VideoControlViewModelParameters(camera, quality,
                viewModeAreaIdentityBuilder.ToSplitAndSequenceIdentifier(parameters.ActualRows, parameters.ActualColumns, parameters.Index),
                false, PtzPresetsControlViewModel.HasPtzSupport, isInSplit: true, isInFullScreen: true));

            // Uses the stored stretch setting directly, with the same corridor/panorama rule as
            // the IsStretchingVideo setter.
            VideoControlViewModel.IsStretchingVideo = !resolutionFormat.IsCorridorOrPanorama(VideoControlViewModel.Resolution) & videoStretchSetting.Value;
            VideoControlViewModel.Volume = mute ? 0 : liveViewVolumeSetting.Value;
            // Camera reads the current selection, which matches the camera argument once
            // UpdateCameraSelection or the constructor has set it.
            await LightControlViewModel.UpdateCameraAsync(Camera);
        }

        /// <summary>
        /// The newly selected item is left untouched; only its former peers are cleared.
        /// </summary>
        private void UpdateCameraSelection(ISelectable selectedCamera)
        {
            foreach (var camera in selectableCameras)
            {
                if (camera != selectedCamera)
                    camera.IsSelected = false;
            }
        }
    }

}
