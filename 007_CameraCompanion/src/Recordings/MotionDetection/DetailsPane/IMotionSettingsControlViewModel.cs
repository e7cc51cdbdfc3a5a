/*
 * Empty view model interface; it declares no members, so it only marks a type.
 */
namespace CameraCompanion.Recordings.MotionDetection.DetailsPane
{
    internal interface IMotionSettingsControlViewModel
    {
    }
}
