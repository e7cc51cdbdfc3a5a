/*
 * Thin adapter over one System.Diagnostics.Process, created unstarted from the start information
 * and owned until Dispose. Every member passes straight through, so callers such as ProcessService
 * can work against IProcessWrapper.
 */
using System;
using System.Diagnostics;

namespace NorraRia.ProcessHelper.Private
{
    /// <summary>
    /// Wraps one System.Diagnostics.Process made from the given start information.
    /// </summary>
    internal class ProcessWrapper : IProcessWrapper
    {
        private readonly Process process;

        public ProcessWrapper(ProcessStartInfo processStartInfo)
        {
            this.process = new Process { StartInfo = processStartInfo };
        }

        /// <summary>
        /// Handlers attach to the process itself, and lines arrive only after BeginOutputReadLine
        /// with standard output redirected in the start information.
        /// </summary>
        public event DataReceivedEventHandler OutputDataReceived
        {
            add => this.process.OutputDataReceived += value;
            remove => this.process.OutputDataReceived -= value;
        }

        public event DataReceivedEventHandler ErrorDataReceived
        {
            add => this.process.ErrorDataReceived += value;
            remove => this.process.ErrorDataReceived -= value;
        }

        public event EventHandler Exited
        {
            add => this.process.Exited += value;
            remove => this.process.Exited -= value;
        }

        public bool EnableRaisingEvents
        {
            get => this.process.EnableRaisingEvents;
            set => this.process.EnableRaisingEvents = value;
        }

        public bool HasExited => this.process.HasExited;

        /// <summary>
        /// Process.ExitCode throws InvalidOperationException until the process has exited.
        /// </summary>
        public int ExitCode => this.process.ExitCode;

        public bool Start() => this.process.Start();

        public void BeginOutputReadLine() => this.process.BeginOutputReadLine();

        public void BeginErrorReadLine() => this.process.BeginErrorReadLine();

        public void Kill() => this.process.Kill();

        public void WaitForExit() => this.process.WaitForExit();

        /// <summary>
        /// Returns false if the process is still running when the milliseconds run out.
        /// </summary>
        public bool WaitForExit(int milliseconds) => this.process.WaitForExit(milliseconds);

        /// <summary>
        /// Releases the underlying process's resources but does not stop a running process.
        /// </summary>
        public void Dispose() => this.process.Dispose();
    }
}
