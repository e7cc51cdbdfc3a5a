using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.NorraRia.Events.Private
{
    /// <summary>
    /// Implemented by EventPoller.
    /// </summary>
    internal interface IEventPoller
    {
        Task StartAsync(CancellationToken ct);
    }
}
