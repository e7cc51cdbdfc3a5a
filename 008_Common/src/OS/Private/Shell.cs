/*
 * Launches a command with arguments through the operating-system shell on a LongRunningTask. Each
 * call uses a fresh IProcess from the supplied provider and returns whether the start succeeded.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace Common.OS.Private
{
    internal class Shell : IShell
    {
        private readonly Func<IProcess> processProvider;

        public Shell(Func<IProcess> processProvider)
        {
            this.processProvider = processProvider;
        }

        public Task<bool> StartAsync(string command, string arguments = "", ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal)
        {
            // The arguments are checked on the caller's thread, before any work is queued.
            Parameter.RequiresNotNullOrWhiteSpace(command);
            Parameter.RequiresNotNull(arguments);

            return LongRunningTask.Run(() =>
            {
                var startInfo = new ProcessStartInfo(command)
                {
                    Arguments = arguments,
                    WindowStyle = windowStyle,
                    // Through the shell, as on .NET Framework: an address opens in the default browser.
                    UseShellExecute = true
                };

                // The provider is called inside the task, so each call gets its own instance on
                // the worker thread.
                return processProvider().Start(startInfo);
            });
        }
    }
}
