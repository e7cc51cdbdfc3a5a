using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// An operation which wait for another operation to complete. Use this operation if you have
    /// different configuration operations, but no configuration order is needed. This operation
    /// propagate the synchronous operation but waits for the operation provider to complete.
    /// </summary>
    public interface IWaitOperation : ICameraOperation, IDeviceOperation
    {
        Task RunAsync(Device subject, CancellationToken ct);

        Task RunAsync(Camera subject, CancellationToken ct);
    }
}
