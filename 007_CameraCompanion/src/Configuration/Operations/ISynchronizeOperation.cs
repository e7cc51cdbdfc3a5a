/*
 * A device operation under its own interface, run on a Device with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Configuration.Operations
{
    internal interface ISynchronizeOperation : IDeviceOperation
    {
        Task RunAsync(Device subject, CancellationToken ct);
    }
}
