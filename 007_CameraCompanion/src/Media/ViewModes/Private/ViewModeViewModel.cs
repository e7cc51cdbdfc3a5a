/*
 * One selectable view mode entry. Its command runs the action supplied by the owner, which in the
 * collection view model selects this mode. IsSelected is stored through the base class.
 * DoublePanorama and Quad are hidden for a wall-mounted tilt orientation, and ToString returns the
 * localized name of the mode.
 */
namespace CameraCompanion.Media.ViewModes.Private
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;
    using CameraCompanion.Cameras.TiltOrientations;
    using Properties;

    internal class ViewModeViewModel : ViewModelBase
    {
        private readonly TiltOrientation tiltOrientation;

        public ViewModeViewModel(ViewMode viewMode, TiltOrientation tiltOrientation, Action displayViewMode)
        {
            Parameter.RequiresNotNull(displayViewMode);

            ViewMode = viewMode;
            this.tiltOrientation = tiltOrientation;
            // The constructor rejects a null action, so the command always has something to run.
            SelectViewModeCommand = new RelayCommand(displayViewMode);
        }

        public ViewMode ViewMode {get;}

        public ICommand SelectViewModeCommand { get; }

        public Visibility ViewModeVisibility
        {
            get
            {
                if (!IsViewModeSupported())
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override string ToString()
        {
            switch (ViewMode)
            {
                case ViewMode.Single:
                    return Resources.ViewMode_Single;
                case ViewMode.SingleOverview:
                    return Resources.ViewMode_SingleOverview;
                case ViewMode.Panorama:
                    return Resources.ViewMode_Panorama;
                case ViewMode.DoublePanorama:
                    return Resources.ViewMode_DoublePanorama;
                case ViewMode.Quad:
                    return Resources.ViewMode_Quad;
            }

            // Any mode not named above throws instead of returning an empty name.
            throw Asserter.FailException("Unknown value {0}", ViewMode);
        }

        private bool IsViewModeSupported()
        {
            var isPanoramaOrQuad = ViewMode == ViewMode.DoublePanorama || ViewMode == ViewMode.Quad;
            // Example: Wall with Quad or DoublePanorama gives Collapsed, while Wall with Panorama
            // or Single stays visible.
            return !(tiltOrientation == TiltOrientation.Wall && isPanoramaOrQuad);
        }
    }
}
