namespace CameraCompanion.Recordings.MotionDetection.DetailsPane
{
    internal interface IMotionSettingsControlViewModel
    {
    }
}
