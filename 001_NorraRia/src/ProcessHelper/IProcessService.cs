using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.ProcessHelper
{
    /// <summary>
    /// Starts a wrapped process and waits for it to end.
    /// </summary>
    public interface IProcessService
    {
        /// <summary>
        /// False when the process could not be started.
        /// </summary>
        bool TryStartProcess(IProcessWrapper processWrapper);

        /// <summary>
        /// True when the process has exited, false when the wait was cancelled first.
        /// </summary>
        Task<bool> WaitForExitAsync(IProcessWrapper processWrapper, CancellationToken ct);
    }
}
