using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// One step of a configuration job, run on its subject (a camera or a device).
    /// </summary>
    public interface IOperation<in T>
    {
        string Description { get; }

        Task RunAsync(T subject, CancellationToken ct);
    }
}
