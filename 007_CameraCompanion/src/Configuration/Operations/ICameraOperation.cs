using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// An operation run on a camera; implemented by CameraOperation.
    /// </summary>
    public interface ICameraOperation : IOperation<Camera>
    {
    }

    /// <summary>
    /// A camera operation that yields a result; implemented by CameraOperation&lt;TResult&gt;.
    /// </summary>
    public interface ICameraOperation<TResult>
    {
        string Description { get; }

        Task<TResult> RunAsync(Camera subject, CancellationToken ct);
    }
}
