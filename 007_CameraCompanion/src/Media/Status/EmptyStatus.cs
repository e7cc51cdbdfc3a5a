/*
 * Status with no content, used while connecting or during normal playback.
 */
namespace CameraCompanion.Media.Status 
{
    internal class EmptyStatus : CameraStatusBase
    {
        public EmptyStatus()
        {
        }
    }
}
