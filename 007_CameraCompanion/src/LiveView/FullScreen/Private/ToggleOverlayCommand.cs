/*
 * Toggles the saved full-screen overlay setting and copies the result into the shared overlay view
 * model. The constructor copies the setting once, so the overlay starts out matching the saved
 * value.
 */
using Common.Commands;

namespace CameraCompanion.LiveView.FullScreen.Private
{
    internal class ToggleOverlayCommand : CommandBase
    {
        private readonly IFullScreenOverlaySetting cameraOverlaySetting;
        private readonly IOverlayViewModel overlayViewModel;

        public override string TrackName { get; } = "Toggle overlay command";

        public ToggleOverlayCommand(IFullScreenOverlaySetting cameraOverlaySetting, IOverlayViewModel overlayViewModel)
        {
            this.cameraOverlaySetting = cameraOverlaySetting;
            this.overlayViewModel = overlayViewModel;
            this.overlayViewModel.IsOverlayVisible = this.cameraOverlaySetting.Value;
        }

        public override bool CanExecute(object parameter = null) => true;

        public override void ExecuteCommand(object parameter = null)
        {
            cameraOverlaySetting.Value = !cameraOverlaySetting.Value;
            // Reading back the setting keeps the view model equal to whatever value the setting
            // actually holds after the assignment.
            overlayViewModel.IsOverlayVisible = cameraOverlaySetting.Value;
        }
    }
}
