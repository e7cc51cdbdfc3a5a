/*
 * An empty interface; it declares no members for implementers.
 */
namespace CameraCompanion.Configuration.Caching
{
    public interface IParameterTreeCameraCache
    {
    }
}
