/*
 * A single-instance cache that returns each camera's DewarpSupport by serial number through the
 * base cache. The base cache is given the parser and the task cache.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp
{
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Common.Service.Cache;
    using Telvonex.Core.DependencyInjection;
    using System.Threading.Tasks;
    using global::Common;

    [SingleInstance]
    internal sealed class DewarpSupportedCache : DeviceParameterCacheBase<DewarpSupport>, IDewarpSupportedCache
    {
        public DewarpSupportedCache(
            DewarpSupportParser parser,
            ITaskCache<SerialNumber, DewarpSupport> taskCache)
            : base(parser, taskCache)
        {
        }

        public Task<DewarpSupport> GetAsync(SerialNumber serialNumber)
        {
            return this.GetCachedValueAsync(serialNumber);
        }

        /// <summary>
        /// The default value for the base cache has both flags false, which makes stream
        /// configuration build no dewarp transform.
        /// </summary>
        protected override DewarpSupport GetDefaultValue(SerialNumber key)
        {
            return new DewarpSupport(false, false);
        }
    }
}
