namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VisualConfirmation
{
    /// <summary>
    /// Implemented by VisualConfirmationViewModel.
    /// </summary>
    internal interface IVisualConfirmationViewModel
    {
    }
}
