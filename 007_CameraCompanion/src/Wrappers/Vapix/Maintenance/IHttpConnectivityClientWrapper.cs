/*
 * Declares one asynchronous query that returns an HttpConnectivity result for a device, made as a
 * given user group within a timeout the caller sets.
 */
using CameraCompanion.Devices;
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Maintenance;
using Telvonex.Vapix.Param;

namespace CameraCompanion.Wrappers.Vapix.Maintenance
{
    public interface IHttpConnectivityClientWrapper
    {
        Task<HttpConnectivity> GetConnectivityAsync(Device device, UserGroup userGroup, TimeSpan timeout, CancellationToken ct);
    }
}
