/*
 * Serves a camera's stream profiles by camera id as an immutable list, asynchronously.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// Implemented by StreamProfilesCache.
    /// </summary>
    internal interface IStreamProfilesCache
    {
        /// <summary>
        /// Takes no cancellation token, unlike the device-level stream profile calls.
        /// </summary>
        Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(CameraId cameraId);
    }
}
