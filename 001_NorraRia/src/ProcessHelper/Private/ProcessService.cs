/*
 * Starts external processes and waits for them to exit through IProcessWrapper, reporting both
 * outcomes as booleans.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace NorraRia.ProcessHelper.Private
{
    internal class ProcessService : IProcessService
    {
        public bool TryStartProcess(IProcessWrapper processWrapper)
        {
            try
            {
                // Process.Start returns false when no new process is started, and a Win32Exception
                // or InvalidOperationException also becomes false; any other exception propagates.
                return processWrapper.Start();
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
            {
                Log.Warn($"Could not start process. Exception: {ex}");
                return false;
            }
        }

        /// <summary>
        /// Needs EnableRaisingEvents on the process, so that its Exited event is raised.
        /// </summary>
        public async Task<bool> WaitForExitAsync(IProcessWrapper processWrapper, CancellationToken ct)
        {
            var exited = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (sender, args) => exited.TrySetResult(true);
            // Subscribing before the HasExited check means an exit that happens between the two
            // cannot be missed.
            processWrapper.Exited += handler;
            try
            {
                if (processWrapper.HasExited)
                {
                    return true;
                }

                // Cancellation completes the wait with false instead of throwing, and a token that
                // is already cancelled does so at once.
                using (ct.Register(() => exited.TrySetResult(false)))
                {
                    return await exited.Task;
                }
            }
            finally
            {
                processWrapper.Exited -= handler;
            }
        }
    }
}
