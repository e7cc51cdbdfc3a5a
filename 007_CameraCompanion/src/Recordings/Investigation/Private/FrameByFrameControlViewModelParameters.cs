using System;
using CameraCompanion.Cameras;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Investigation.Private
{
  /// <summary>
  /// Parameters needed for FrameByFrameControlViewModel.
  /// </summary>
  internal struct FrameByFrameControlViewModelParameters
  {
    /// <summary>
    /// Create the parameters for FrameByFrameControlViewModel.
    /// </summary>
    /// <param name="closeDialogAction">action for closing the dialog.</param>
    /// <param name="selectedCamera">the selected camera.</param>
    /// <returns>the created parameters.</returns>
    public static FrameByFrameControlViewModelParameters Create(Action closeDialogAction, Camera selectedCamera)
    {
      // Both values are checked here, so a created instance always holds them; a
      // default-constructed struct leaves them null.
      Parameter.RequiresNotNull(closeDialogAction);
      Parameter.RequiresNotNull(selectedCamera);
      // The setters are private, so Create is the only way to fill these values.
      return new FrameByFrameControlViewModelParameters { CloseDialogAction = closeDialogAction, SelectedCamera = selectedCamera };
    }

    /// <summary>
    /// Gets the action for closing the dialog.
    /// </summary>
    public Action CloseDialogAction { get; private set; }

    /// <summary>
    /// Gets the selected camera.
    /// </summary>
    public Camera SelectedCamera { get; private set; }
  }
}
