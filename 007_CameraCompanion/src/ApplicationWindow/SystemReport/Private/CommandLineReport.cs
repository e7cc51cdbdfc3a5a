/*
 * Runs an external command with its standard output captured and saves that output as a text file,
 * away from the calling thread. CreateReportAsync hands the work to the private five-argument
 * CreateReport on the thread pool. That method removes any old output file, makes sure the target
 * directory exists, then calls the two-argument CreateReport to run the process and read its whole
 * output. Failures of the caught kinds become a sibling .error file instead of being thrown.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Common.FileSystem;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
    using System.Threading;

    internal class CommandLineReport : ICommandLineReport
    {
        private readonly IFileSystemOperations fileSystemOperations;

        public CommandLineReport(IFileSystemOperations fileSystemOperations)
        {
            this.fileSystemOperations = fileSystemOperations;
        }

        /// <summary>
        /// Cancellation is not among the caught exceptions, so an OperationCanceledException
        /// reaches the caller and no .error file is written.
        /// </summary>
        public async Task CreateReportAsync(string reportName, string command, string arguments, string outputFilePath, CancellationToken ct)
        {
            string exceptionMessage;
            try
            {
                Log.Info("Starting report {0}", reportName);
                await Task.Run(() => CreateReport(reportName, command, arguments, outputFilePath, ct), ct);
                Log.Info("Creating report done.");
                return;
            }
            catch (SecurityException ex)
            {
                exceptionMessage = ex.Message;
            }
            catch (UnauthorizedAccessException ex)
            {
                exceptionMessage = ex.Message;
            }
            catch (IOException ex)
            {
                exceptionMessage = ex.Message;
            }
            catch (Win32Exception ex)
            {
                exceptionMessage = ex.Message;
            }
            Log.Error("Creating report {0} failed: {1}", reportName, exceptionMessage);
            // For example C:\Reports\net.txt gives C:\Reports\net.error, so the error text sits
            // beside where the report would have been.
            var errorFilePath = Path.ChangeExtension(outputFilePath, ".error");
            fileSystemOperations.CreateTextFile(errorFilePath, exceptionMessage);
        }

        private static string CreateReport(string command, string arguments)
        {
            var processStartInfo = new ProcessStartInfo(command, arguments)
                                       {
                                           UseShellExecute = false,
                                           ErrorDialog = false,
                                           CreateNoWindow = true,
                                           RedirectStandardOutput = true
                                       };
            // ReadToEnd returns only once the process closes its output stream, so this call
            // blocks for the whole run of the command; the settings above keep it free of windows
            // and error dialogs.
            using (StreamReader reader = Process.Start(processStartInfo).StandardOutput)
            {
                return reader.ReadToEnd();
            }
        }

        private void CreateReport(string reportName, string command, string arguments, string outputFilePath, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(outputFilePath, nameof(outputFilePath));
            ct.ThrowIfCancellationRequested();
            Log.Info("Creating {0}: {1}", reportName, outputFilePath);
            // The old file is removed first so that a failed run leaves no stale report under the
            // same name.
            if (File.Exists(outputFilePath))
            {
                File.Delete(outputFilePath);
            }

            var directory = Path.GetDirectoryName(outputFilePath);
            // When the directory cannot be made the method only logs and returns, so
            // CreateReportAsync still logs success and writes no .error file.
            if (!fileSystemOperations.CreateDirectoryIfMissing(directory))
            {
                Log.Error("Problems creating {0}. Could not create directory {1}.", reportName, directory);
                return;
            }

            var eventLogs = CreateReport(command, arguments);
            // This is checked again after the command finishes, so a cancel during a long run
            // discards the output instead of writing it.
            ct.ThrowIfCancellationRequested();
            fileSystemOperations.CreateTextFile(outputFilePath, eventLogs);
        }
    }
}
