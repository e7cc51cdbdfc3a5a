using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Operations.RemoveCameras
{
    /// <summary>
    /// One step of removing a camera; the remove service runs the steps that choose to execute,
    /// in OperationOrder.
    /// </summary>
    internal interface IRemoveCameraOperation
    {
        OperationOrder OperationOrder { get; }

        Task<bool> ShouldExecuteAsync(Camera camera, RemoveCameraOptions options);

        Task<RemoveCameraFlow> ExecuteAsync(Camera camera, RemoveCameraOptions options, CancellationToken ct);
    }
}
