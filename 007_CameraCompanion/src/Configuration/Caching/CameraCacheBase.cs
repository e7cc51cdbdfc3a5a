/*
 * Base class for caches keyed by camera id; it adds the ICameraCache contract to CacheBase.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Caching
{
    public abstract class CameraCacheBase<T> : CacheBase<CameraId, T>, ICameraCache
	{
        protected CameraCacheBase()
        {
        }
    }
}
