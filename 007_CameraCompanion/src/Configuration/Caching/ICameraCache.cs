/*
 * An empty interface that declares no members of its own.
 */
namespace CameraCompanion.Configuration.Caching
{
    public interface ICameraCache
    {
    }
}
