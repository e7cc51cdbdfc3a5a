using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Media.StreamProfiles;
using Common;
using CameraCompanion.Configuration.Caching.CacheService.Private;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    /// <summary>
    /// Implemented by StreamProfilesCacheService.
    /// </summary>
    internal interface IStreamProfilesCacheService
    {
        Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(CameraId cameraId);

        Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(SerialNumber serialNumber);
    }
}
