/*
 * Exposes the volume a live view volume indicator shows, as a readable and settable integer.
 */
namespace CameraCompanion.LiveView
{
    internal interface ILiveViewVolumeIndicatorViewModel
    {
        int Volume { get; set; }
    }
}
