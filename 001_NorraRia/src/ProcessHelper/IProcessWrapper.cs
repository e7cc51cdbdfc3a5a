using System;
using System.Diagnostics;

namespace NorraRia.ProcessHelper
{
    /// <summary>
    /// A started or startable process, wrapped so that callers can be tested without one.
    /// </summary>
    public interface IProcessWrapper : IDisposable
    {
        event DataReceivedEventHandler OutputDataReceived;

        event DataReceivedEventHandler ErrorDataReceived;

        event EventHandler Exited;

        bool EnableRaisingEvents { get; set; }

        bool HasExited { get; }

        int ExitCode { get; }

        bool Start();

        void BeginOutputReadLine();

        void BeginErrorReadLine();

        void Kill();

        void WaitForExit();

        bool WaitForExit(int milliseconds);
    }
}
