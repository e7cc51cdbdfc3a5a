/*
 * Declares one asynchronous call that returns a device's server report as a string. With no access
 * modifier, the interface is internal to its assembly.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.Maintenance
{
    interface IServerReportClientWrapper
    {
        Task<string> GenerateServerReportAsync(Device device, CancellationToken ct);
    }
}
