/*
 * Caches each camera's list of images (view areas), as parsed by CameraImageParameterParser,
 * through the shared camera parameter cache base class.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    [SingleInstance]
    internal sealed class CameraImageParameterCache : CameraParameterCacheBase<IImmutableList<Image>>, ICameraImageParameterCache
    {
        public CameraImageParameterCache(CameraImageParameterParser parameterParser) : base(parameterParser)
        {
        }

        public Task<IImmutableList<Image>> GetCameraImagesAsync(CameraId cameraId)
        {
            return GetCachedValueAsync(cameraId);
        }

        /// <summary>
        /// Fallback for a camera when the base cache uses a default; an empty list rather than null
        /// lets callers just test IsEmpty.
        /// </summary>
        protected override IImmutableList<Image> GetDefaultValue(CameraId key) => ImmutableArray<Image>.Empty;
    }
}
