/*
 * Produces a DxDiag text report at a given path by launching dxdiag and then waiting for its
 * output file to appear. CreateReportAsync runs CreateDxDiagReportAsync on the thread pool. That
 * method deletes any old report, ensures the directory exists, starts dxdiag, waits for it to
 * exit, then polls for the file. Each failed step throws DxDiagReportException, which
 * CreateReportAsync, along with IO and access errors, turns into a log entry and a sibling .error
 * file.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Common.FileSystem;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    internal class DxDiagReport : IDxDiagReport
    {
        /// <summary>
        /// Polling runs once per second, so this count is also the longest extra wait, in seconds,
        /// after dxdiag exits.
        /// </summary>
        private const int NumberOfSecondsToTryIfFileExists = 60;
        /// <summary>
        /// Five minutes, passed to WaitForExit as 300000 milliseconds.
        /// </summary>
        private static readonly TimeSpan WaitForProcessTime = TimeSpan.FromMinutes(5.0);
        private readonly IFileSystemOperations fileSystemOperations;

        public DxDiagReport(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

        /// <summary>
        /// OperationCanceledException, including the TaskCanceledException from the polling delay,
        /// is not caught and reaches the caller without an .error file.
        /// </summary>
        public async Task CreateReportAsync(string outputFilePath, CancellationToken ct)
        {
            string exceptionMessage;
            try
            {
                Log.Info("Starting DxDiag report.");
                await Task.Run(
                    async () =>
                        {
                            await CreateDxDiagReportAsync(outputFilePath, ct);
                        },
                    ct);
                Log.Info("Creating DxDiag report done.");
                return;
            }
            catch (DxDiagReportException ex)
            {
                exceptionMessage = ex.Message;
            }
            catch (IOException ex)
            {
                exceptionMessage = ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                exceptionMessage = ex.Message;
            }
            Log.Error("Creating DxDiag report failed: {0}", exceptionMessage);
            var errorFilePath = Path.ChangeExtension(outputFilePath, ".error");
            fileSystemOperations.CreateTextFile(errorFilePath, exceptionMessage);
        }

        private async Task CreateDxDiagReportAsync(string outputFilePath, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(outputFilePath, nameof(outputFilePath));
            ct.ThrowIfCancellationRequested();
            Log.Info("Creating DxDiag report: {0}", outputFilePath);
            // Deleting a stale report matters because the polling loop below treats any existing
            // file at this path as success.
            if (File.Exists(outputFilePath))
            {
                File.Delete(outputFilePath);
            }

            var directory = Path.GetDirectoryName(outputFilePath);
            if (!fileSystemOperations.CreateDirectoryIfMissing(directory))
            {
                Log.Error("Problems creating DxDiag report.Could not create directory {0}", directory);
                throw new DxDiagReportException("Could not create directory " + directory);
            }

            Process p = null;
            try
            {
                Win32Exception ex = null;
                try
                {
                    // The /t switch makes dxdiag save its report as text to the quoted path; the
                    // quotes keep a path with spaces as one argument.
                    p = Process.Start("dxdiag", string.Format(CultureInfo.InvariantCulture, "/whql:off /t \"{0}\"", outputFilePath));
                }
                catch (Win32Exception e)
                {
                    ex = e;
                }

                // Process.Start can also return null without throwing, so both cases are reported,
                // keeping the Win32Exception, if any, as the inner exception.
                if (p == null || ex != null)
                {
                    Log.Error("Problems creating DxDiag report. Could not start DxDiag process.");
                    throw new DxDiagReportException("Could not start DxDiag process.", ex);
                }

                if (!p.WaitForExit((int)WaitForProcessTime.TotalMilliseconds))
                {
                    Log.Error("Problems creating DxDiag report. Gave up after {0}.", WaitForProcessTime);
                    throw new DxDiagReportException("DxDiag report timed out.");
                }

                p.Close();
            }
            finally
            {
                p?.Dispose();
            }

            // Each try waits one second before checking, so success is seen after at least one
            // second and failure after about sixty.
            for (int i = 0; i < NumberOfSecondsToTryIfFileExists; i++)
            {
                await Task.Delay(1000, ct);
                if (File.Exists(outputFilePath))
                {
                    return;
                }
            }

            Log.Error("Problems creating DxDiag report. No output found.");
            throw new DxDiagReportException("Problems creating DxDiag report. No output found.");
        }
    }

    /// <summary>
    /// Signals a failed step of the DxDiag run; its message is what CreateReportAsync writes into
    /// the .error file.
    /// </summary>
    [Serializable]
    internal class DxDiagReportException : Exception
    {
        public DxDiagReportException(string errorMessage)
            : base(errorMessage)
        {
        }

        public DxDiagReportException(string errorMessage, Exception innerException)
            : base(errorMessage, innerException)
        {
        }
    }
}
