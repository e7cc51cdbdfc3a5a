/*
 * Declares resolution lookup for a Vapix video source or a camera, and a check of whether a
 * camera's resolution is high enough for multi-stream. It also offers a cache that can be cleared
 * for one device or for all devices but a given set.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace CameraCompanion.Media.StreamProfiles.Resolutions
{
    public interface IResolutionsService
    {
        Task<IImmutableList<Resolution>> GetResolutionsAsync(VapixVideoSource vapixVideoSource, CancellationToken ct);

        /// <summary>
        /// When exceptions is omitted it is null, the default for the enumerable parameter.
        /// </summary>
        void ClearCacheExcept(IEnumerable<Device> exceptions = default);

        void ClearCache(Device device);
        
        Task<IImmutableList<Resolution>> GetResolutionsAsync(Camera camera, CancellationToken ct);

        Task<bool> HasHighEnoughResolutionForMultiStreamAsync(Camera camera, CancellationToken ct);
    }
}
