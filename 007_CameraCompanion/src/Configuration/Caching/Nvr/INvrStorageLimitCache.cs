/*
 * Gets a device's storage limits from a cache, asynchronously and as a sequence, keyed by serial
 * number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix.Recordings.Storage;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrStorageLimitCache
    {
        Task<IEnumerable<StorageLimit>> GetAsync(SerialNumber serial);
    }
}
