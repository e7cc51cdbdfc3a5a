/*
 * An empty interface for the volume indicator control view model, declaring no members.
 */
namespace CameraCompanion.Media.Audio.Volume
{
    internal interface IVolumeIndicatorControlViewModel
    {
    }
}
