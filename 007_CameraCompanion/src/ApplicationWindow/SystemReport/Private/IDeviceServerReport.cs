/*
 * Contract for writing one device's report under a base output directory, asynchronously and
 * cancellably.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal interface IDeviceServerReport
    {
        Task CreateReportAsync(CompanionDevice device, string outputBaseDirectory, CancellationToken ct);
    }
}
