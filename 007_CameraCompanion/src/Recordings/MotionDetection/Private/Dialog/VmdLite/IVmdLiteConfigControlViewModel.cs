namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    /// <summary>
    /// Implemented by VmdLiteConfigControlViewModel.
    /// </summary>
    internal interface IVmdLiteConfigControlViewModel : IVmdConfigControlViewModel
    {
    }
}
