/*
 * Gets the names of applications running on a device. The names come wrapped in a ServiceResponse
 * rather than as a bare list, and each call can be cancelled.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Common.Service;
using CameraCompanion.Configuration;
using CameraCompanion.Metadata.ApplicationEvent;
using CameraCompanion.Metadata.SystemReady;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core;
using Telvonex.Vapix.Applications;
using Telvonex.Vapix;

namespace CameraCompanion.Devices.Applications.Acaps
{
    /// <summary>
    /// One instance per container, so the cache is shared by every caller and every event subscription.
    /// </summary>
    internal interface IRunningCameraApplicationsService
    {
        /// <summary>
        /// The list inside the response is an IImmutableList, so callers can keep it without
        /// copying it to guard against later changes.
        /// </summary>
        Task<ServiceResponse<IImmutableList<string>>> GetNamesAsync(Device device, CancellationToken ct);
    }
}
