/*
 * Gets a device's stream profiles from a cache, asynchronously and as a sequence keyed by serial
 * number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Media.StreamProfiles;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrStreamProfilesCache
    {
        Task<IEnumerable<StreamProfile>> GetStreamProfilesAsync(SerialNumber serialNumber);
    }
}
