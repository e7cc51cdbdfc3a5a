/*
 * Gets a camera's stream profiles from a cache, asynchronously and as an immutable list.
 */
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Media.StreamProfiles;
using Common;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    internal interface IStreamProfilesCacheService
    {
        /// <summary>
        /// Keyed by camera id.
        /// </summary>
        Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(CameraId cameraId);

        /// <summary>
        /// Keyed by device serial number, so callers can use whichever key they hold.
        /// </summary>
        Task<IImmutableList<CameraStreamProfile>> GetStreamProfilesAsync(SerialNumber serialNumber);
    }
}
