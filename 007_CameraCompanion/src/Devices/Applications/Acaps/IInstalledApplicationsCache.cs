/*
 * Looks up the camera applications installed on the device with a given serial number and returns
 * them as a read-only collection of CameraApplicationV2, asynchronously.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.Application;
using Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core;
using Telvonex.Vapix.Applications;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Devices.Applications.Acaps
{
    internal interface IInstalledApplicationsCache
    {
        /// <summary>
        /// No CancellationToken is taken, so callers cannot abort a lookup through this contract;
        /// the device is named only by its SerialNumber.
        /// </summary>
        Task<IReadOnlyCollection<CameraApplicationV2>> GetInstalledApplicationsAsync( SerialNumber serialNumber);
    }
}
