/*
 * Gets the storage devices listed for a device from a cache, asynchronously and as an immutable
 * list.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using System.Threading;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices.Nvr.Storage;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
using CameraCompanion.Devices;
using CameraCompanion.Sites.Access.User;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrDevicesCache
    {
        /// <summary>
        /// Unlike the other caches here, the key is a plain string rather than a SerialNumber, so
        /// callers pass the serial's text form.
        /// </summary>
        Task<IImmutableList<NvrListedStorageDevice>> GetAsync(string serial);
    }
}
