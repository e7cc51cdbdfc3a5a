/*
 * Runs an external setup helper with elevation and turns its outcome into an InitialSetupResult.
 * The helper receives a fixed rule name and the path from the executable provider, and the call
 * blocks until the helper exits. Exit code 0 means success. Any other outcome is sent to telemetry
 * under the initial-setup failure label. For nonzero exit codes, the helper's own log file is also
 * copied into the error log.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Security;
using NorraRia.CloudBridge;
using NorraRia.ProcessHelper;
using Common.FileSystem;
using Common.Settings;
using Common.Telemetry;
using CameraCompanion.Telemetry;
using Telvonex.Core.Text;
using Telvonex.Core.Logging;
using System.Diagnostics;

namespace CameraCompanion.ApplicationUtilities.Private
{
    internal class InitialSetupService : IInitialSetupService
    {
        /// <summary>
        /// Passed to the helper as its first argument.
        /// </summary>
        private const string RuleName = "TELVONEX Companion 4 - p2pproxy";
        private readonly ICloudBridgeExecutableProvider executableProvider;
        /// <summary>
        /// Builds the process wrapper from the start info; the wrapper is disposed when Run
        /// returns.
        /// </summary>
        private readonly Func<ProcessStartInfo, IProcessWrapper> processWrapperProvider;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IEntryAssemblyPath entryAssemblyPath;

        public InitialSetupService(ICloudBridgeExecutableProvider executableProvider, Func<ProcessStartInfo, IProcessWrapper> processWrapperProvider, IFileSystemOperations fileSystemOperations, IEntryAssemblyPath entryAssemblyPath)
        {
            this.executableProvider = executableProvider;
            this.processWrapperProvider = processWrapperProvider;
            this.fileSystemOperations = fileSystemOperations;
            this.entryAssemblyPath = entryAssemblyPath;
        }

        /// <summary>
        /// Blocks the calling thread until the helper exits. Exit code 1 maps to InvalidArguments,
        /// and any other nonzero code, for example 5, maps to UnexpectedError.
        /// </summary>
        public InitialSetupResult Run()
        {
            var processStartInfo = GetProcessStartInfo();

            using (var process = processWrapperProvider.Invoke(processStartInfo))
            {
                try
                {
                    process.Start();
                    // WaitForExit has no timeout, so a helper that never exits keeps Run waiting.
                    process.WaitForExit();

                    if (process.ExitCode == 0)
                    {
                        return InitialSetupResult.Ok;
                    }

                    if (process.ExitCode == 1)
                    {
                        TrackError(InitialSetupResult.InvalidArguments);
                        // LogError runs after TrackError, so telemetry is sent even when the log
                        // file cannot be read.
                        LogError(Txt.I($"Invalid arguments passed when starting {processStartInfo.FileName}."));
                        return InitialSetupResult.InvalidArguments;
                    }

                    TrackError(InitialSetupResult.UnexpectedError);
                    LogError(Txt.I($"An unexpected error occurred. Error code: {process.ExitCode}"));
                    return InitialSetupResult.UnexpectedError;
                }
                catch (Win32Exception win32Exception)
                {
                    TrackError(InitialSetupResult.NotElevated);
                    Log.Warn($"Could not setup firewall rule: {win32Exception.Message}");
                    return InitialSetupResult.NotElevated;
                }
                catch (InvalidOperationException invalidOperationException)
                {
                    TrackError(InitialSetupResult.ProcessDoesNotExist);
                    Log.Warn($"Process does not exist: {invalidOperationException}");
                    return InitialSetupResult.ProcessDoesNotExist;
                }
            }
        }

        /// <summary>
        /// Sends one error telemetry event whose message is the result's enum name, such as
        /// NotElevated.
        /// </summary>
        private static void TrackError(InitialSetupResult result)
        {
            var trackData = new TrackData().AddErrorMessage(result.ToString());

            Track.Event(TelemetryCategory.Error, TelemetryLabel.CompanionInitialSetupFailed, trackData);
        }

        /// <summary>
        /// Appends the helper's InitialSetup.log, read from the entry assembly folder, to the error
        /// log. The message is logged first; if the read fails, the failure is logged instead of the content.
        /// </summary>
        private void LogError(string message)
        {
            var initialSetupLogPath = Path.Combine(entryAssemblyPath.Value, "InitialSetup.log");

            Log.Error(message);

            string content;
            try
            {
                content = fileSystemOperations.ReadAllText(initialSetupLogPath);
            }
            catch (Exception readException) when (readException is IOException || readException is UnauthorizedAccessException || readException is SecurityException)
            {
                Log.Error($"Could not read initial setup log: {readException.Message}");
                return;
            }

            Log.Error($"Initial setup log: {content}");
        }

        /// <summary>
        /// The rule name and the executable path are each wrapped in tripled quotes, so the helper
        /// receives them with quote characters around them. The runas verb requests elevation, which
        /// only the shell does.
        /// </summary>
        private ProcessStartInfo GetProcessStartInfo()
        {
            return new ProcessStartInfo
            {
                FileName = "RalreNorInitialSetup.exe",
                Arguments = Txt.I($"\"\"\"{RuleName}\"\"\" \"\"\"{executableProvider.FilePath}\"\"\""),
                CreateNoWindow = true,
                Verb = "runas",
                UseShellExecute = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };
        }
    }
}
