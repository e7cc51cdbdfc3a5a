/*
 * Marker status for a camera or streaming session without contact.
 */
namespace CameraCompanion.Media.Status 
{
    internal class NoContactStatus : CameraStatusBase
    {
        public NoContactStatus()
        {
        }
    }
}
