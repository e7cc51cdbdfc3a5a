/*
 * Camera limit per site: a default and a check for a camera count.
 */
namespace CameraCompanion.Sites
{
    public interface ICamerasPerSiteLimitService
    {
        int DefaultCameraLimit { get; }
        bool CameraLimitReached(int cameraNumber);
    }
}
