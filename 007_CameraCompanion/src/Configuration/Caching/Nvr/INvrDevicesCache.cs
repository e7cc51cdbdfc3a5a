using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Sites.Access.User;
using Common;
using CameraCompanion.Configuration.Caching.Nvr.Private;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    /// <summary>
    /// Implemented by NvrDevicesCache.
    /// </summary>
    internal interface INvrDevicesCache
    {
        Task<IImmutableList<NvrListedStorageDevice>> GetAsync(string serial);
    }
}
