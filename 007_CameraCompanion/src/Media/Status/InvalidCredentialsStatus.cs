/*
 * Marker status for invalid credentials or an unauthorized streaming session.
 */
namespace CameraCompanion.Media.Status 
{
    internal class InvalidCredentialsStatus : CameraStatusBase
    {
        public InvalidCredentialsStatus()
        {
        }
    }
}
