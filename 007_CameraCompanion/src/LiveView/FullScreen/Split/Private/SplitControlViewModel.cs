/*
 * Builds the grid of video cells for a full-screen split view with fixed rows and columns. The
 * cameras come from the settings service, one stream quality is chosen for all cells, and the
 * injected factory creates each cell with its grid index. A one-row view with exactly one camera
 * gets a single cell. Otherwise camera cells come first and empty cells fill the remaining
 * positions. Changing stream quality rebuilds every cell, while stretch mode is pushed onto the
 * existing cells.
 */
namespace CameraCompanion.LiveView.FullScreen.Split.Private
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Cameras;
    using Media.StreamProfiles;
    using Recordings.Playback;

    internal class SplitControlViewModel : ViewModelBase, ISplitControlViewModel
    {
        /// <summary>
        /// Caps the number of camera cells that are created. 25 equals a 5 by 5 grid.
        /// </summary>
        private const int MaxNumberOfCameras = 25;
        private readonly FullScreen.Private.FullScreenWindowCommands fullScreenCommands;
        private readonly Func<SplitItemParameters, ISplitItemControlViewModel> splitItemControlProvider;
        private readonly FullScreen.Private.IFullScreenSettingsService fullScreenSettingsService;
        private readonly Joystick.ICameraJoystickService cameraJoystickService;
        private readonly IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting;
        private readonly uint currentRows;
        private readonly uint currentColumns;

        public SplitControlViewModel(
            SplitControlViewModelParameters splitControlViewModelParameters,
            Func<SplitItemParameters, ISplitItemControlViewModel> splitItemProvider,
            FullScreen.Private.IFullScreenSettingsService fullScreenSettingsService,
            Joystick.ICameraJoystickService cameraJoystickService,
            IPreferHigherQualityVideoSetting preferHigherQualityVideoSetting)
        {
            this.fullScreenSettingsService = fullScreenSettingsService;
            this.cameraJoystickService = cameraJoystickService;
            this.preferHigherQualityVideoSetting = preferHigherQualityVideoSetting;
            this.fullScreenCommands = splitControlViewModelParameters.Commands;
            this.splitItemControlProvider = splitItemProvider;
            this.currentColumns = splitControlViewModelParameters.CurrentColumns;
            this.currentRows = splitControlViewModelParameters.CurrentRows;

            this.SplitItems = new ObservableCollection<ISplitItemControlViewModel>();
            this.CreateSplitItems(splitControlViewModelParameters.SelectedItem);
        }

        public ObservableCollection<ISplitItemControlViewModel> SplitItems { get; }

        public uint CurrentColumns => this.currentColumns;

        public ISplitItemControlViewModel SelectedItem
        {
            get
            {
                return Get<ISplitItemControlViewModel>();
            }

            set
            {
                Set(value);
            }
        }

        public void ChangeStretchMode(bool isStretching)
        {
            foreach (var splitItemViewModel in this.SplitItems)
            {
                splitItemViewModel.IsStretchingVideo = isStretching;
            }
        }

        public void ChangeStreamQuality()
        {
            // CreateSplitItems recomputes the quality from the current setting. The current
            // selection is passed along so that a single-camera view keeps the same camera.
            this.CreateSplitItems(this.SelectedItem);
        }

        private void CreateSplitItems(ISplitItemControlViewModel selectedItem)
        {
            Log.Debug("Create split items, rows:{0}, columns:{1}", this.currentRows, this.currentColumns);
            // All old cells are removed first, so every call rebuilds the collection from scratch.
            this.SplitItems.Clear();
            var cameras = this.fullScreenSettingsService.GetCameras(this.currentRows, this.currentColumns);
            var quality = this.GetQuality(this.currentRows, this.currentColumns);

            // With one row and one camera, only one cell is created whatever the column count, so
            // a 1 by 3 layout still yields a single cell. This path returns before the joystick
            // call at the end.
            if (cameras.Count() == 1 && this.currentRows == 1)
            {
                var camera = selectedItem == null ? cameras.First() : selectedItem.Camera;
                this.SplitItems.Add(this.splitItemControlProvider(
                    new SplitItemParameters(quality, this.fullScreenCommands, this.currentRows, this.currentColumns, 0, camera)));
                return;
            }

            foreach (var camera in cameras.Take(MaxNumberOfCameras))
            {
                this.SplitItems.Add(this.splitItemControlProvider(
                    new SplitItemParameters(quality, this.fullScreenCommands, this.currentRows, this.currentColumns, (uint)this.SplitItems.Count, camera)));
            }

            // The uint and int operands are computed as long, so having more cameras than cells
            // gives a negative count and no empty cells. For example, 2 by 3 with 4 cameras gives
            // 2 empty cells at indices 4 and 5.
            var nrOfEmptySlots = (this.currentRows * this.currentColumns) - cameras.Count();

            for (uint i = 0; i < nrOfEmptySlots; i++)
            {
                // The empty-slot index continues after the camera cells.
                this.SplitItems.Add(this.splitItemControlProvider(new SplitItemParameters(quality, this.fullScreenCommands, this.currentRows, this.currentColumns, (uint)this.SplitItems.Count)));
            }

            this.cameraJoystickService.DeactivateJoystickSetCamera();
        }

        private StreamProfileQuality GetQuality(uint rows, uint columns)
        {
            // Quality is Low when the grid has more than four cells or the user does not prefer
            // higher quality. A 2 by 2 grid is High only with the setting on, while a 2 by 3 grid
            // is always Low.
            if (MoreThanFourCameraCells(rows, columns) || this.IsLowQualityDesired())
            {
                return StreamProfileQuality.Low;
            }

            return StreamProfileQuality.High;
        }

        private bool IsLowQualityDesired()
        {
            return !this.preferHigherQualityVideoSetting.Value;
        }

        private static bool MoreThanFourCameraCells(uint rows, uint columns)
        {
            return rows * columns > 4;
        }
    }
}
