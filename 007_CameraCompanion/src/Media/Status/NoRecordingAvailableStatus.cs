/*
 * Marker status whose presence makes the status view model report no video.
 */
namespace CameraCompanion.Media.Status
{
    internal class NoRecordingAvailableStatus : CameraStatusBase
    {
        public NoRecordingAvailableStatus()
        {
        }
    }
}
