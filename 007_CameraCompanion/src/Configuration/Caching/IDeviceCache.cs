/*
 * An interface with no members, adding nothing for implementers to provide.
 */
namespace CameraCompanion.Configuration.Caching
{
    public interface IDeviceCache
    {
    }
}
