/*
 * Starts a process from prepared start info and reports success as a bool.
 */
using System.ComponentModel;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Common.OS.Private
{
    using global::System.Diagnostics;

    internal class ProcessWrapper : IProcess
    {
        public bool Start(ProcessStartInfo startInfo)
        {
            Parameter.RequiresNotNull(startInfo);
            // Disposing the Process object releases only its handle; the started process keeps
            // running.
            using (var process = new Process { StartInfo = startInfo })
            {
                try
                {
                    process.Start();
                    return true;
                }
                catch (Win32Exception ex)
                {
                    // Only Win32Exception, such as a missing executable, becomes false; any other
                    // exception propagates to the caller.
                    Log.Warn("Failed to start process: {0}", ex);
                    return false;
                }
            }
        }
    }
}
