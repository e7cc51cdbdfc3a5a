/*
 * Prepares the cloud bridge executable at startup, for installed apps only. It first kills any
 * copy of the executable that runs from the target path in the current user's session, then copies
 * the executable from the app directory over that target. Killing comes first because Windows does
 * not let a running executable file be overwritten. Either failure is logged, shown in an error
 * box when the main window is loaded, and followed by queuing the main window's close command on
 * the UI thread.
 */
using NorraRia.CloudBridge;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.Telemetry;
using CameraCompanion.Wrappers.Squirrel;
using Common.FileSystem;
using Common.Telemetry;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using static CameraCompanion.Properties.Resources;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    internal class CloudBridgePreparer : ICloudBridgePreparer
    {
        /// <summary>
        /// Upper bound for WaitForExit after Kill, 10 seconds; a process still alive after that
        /// aborts preparation with an exception.
        /// </summary>
        private const int ProcessExitTimeoutMilliseconds = 10_000;

        private readonly IUpdateManagerWrapper updateManagerWrapper;
        private readonly ICloudBridgeExecutableProvider cloudBridgeExecutableProvider;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IViewService viewService;
        /// <summary>
        /// Lazy, so the main window view model is resolved only when the application has to be
        /// closed.
        /// </summary>
        private readonly Lazy<IMainWindowViewModel> mainWindowViewModel;
        private readonly IDispatcherService dispatcherService;

        public CloudBridgePreparer(IUpdateManagerWrapper updateManagerWrapper, 
                                   ICloudBridgeExecutableProvider cloudBridgeExecutableProvider,
                                   IFileSystemOperations fileSystemOperations, 
                                   IViewService viewService,
                                   Lazy<IMainWindowViewModel> mainWindowViewModel,
                                   IDispatcherService dispatcherService)
        {
            this.updateManagerWrapper = updateManagerWrapper;
            this.cloudBridgeExecutableProvider = cloudBridgeExecutableProvider;
            this.fileSystemOperations = fileSystemOperations;
            this.viewService = viewService;
            this.mainWindowViewModel = mainWindowViewModel;
            this.dispatcherService = dispatcherService;
        }
        
        public void PrepareCloudBridge()
        {
            // When the app is not installed, nothing is killed or copied; the provider's path then
            // points at the entry assembly's folder.
            if (!updateManagerWrapper.IsInstalledApp)
            {
                return;
            }

            KillCloudBridgeIfRunningForUser();
            CopyCloudBridgeToAppDirectory();
        }

        private void KillCloudBridgeIfRunningForUser()
        {
            var filePath = cloudBridgeExecutableProvider.FilePath;

            try
            {
                // The session ID limits killing to processes in this user's session, so other
                // users' instances on the same machine are left alone.
                int mySessionId;
                using (var currentProcess = Process.GetCurrentProcess())
                {
                    mySessionId = currentProcess.SessionId;
                }
                
                foreach (var process in Process.GetProcessesByName(cloudBridgeExecutableProvider.ProcessName))
                {
                    using (process)
                    {
                        // The session test runs first and short-circuits, so MainModule is read
                        // only for same-session processes; the path must match FilePath ordinally,
                        // which is case-sensitive.
                        if (mySessionId == process.SessionId &&
                            process.MainModule.FileName.Equals(filePath, StringComparison.Ordinal))
                        {
                            KillProcess(process);
                        }
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception e)
            {
                // Reached when reading a process's module or killing it fails with a Win32 error;
                // the InvalidOperationException from KillProcess is not caught here and reaches
                // the caller of PrepareCloudBridge.
                Log.Warn($"Could not kill running CloudBridge instance. Closing application. {e}");
                
                if(IsMainWindowLoaded())
                {
                    viewService.ShowMessageBox(CloudBridgePreparer_ProccessIsBlockingTheOperation,
                                               CloudBridgePreparer_MessageBoxTitle,
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Error);
                }

                // Queued without waiting, so this method returns before the main window is asked
                // to close.
                dispatcherService.BeginDispatchOnUIThread(() => (mainWindowViewModel.Value as IWindowViewModelBase).CloseCommand.Execute(null));
            }
        }

        private static void KillProcess(Process process)
        {
            // A process that ended after it was enumerated needs no kill.
            if (process.HasExited)
            {
                return;
            }
            
            process.Kill();
            process.WaitForExit(ProcessExitTimeoutMilliseconds);
            
            if (!process.HasExited)
            {
                Log.Warn("Could not close CloudBridge instances started by earlier Companion instances.");
                throw new InvalidOperationException("Could not kill CloudBridge (p2p-proxy) " + process.MainModule.FileName);
            }
        }

        private void CopyCloudBridgeToAppDirectory()
        {
            // The source is the update manager's AppDirectory; the destination is the provider's
            // FilePath, which for an installed app is RootAppDirectory plus FileName.
            var sourceFilePath = Path.Combine(updateManagerWrapper.AppDirectory, cloudBridgeExecutableProvider.FileName);
            var destinationFile = cloudBridgeExecutableProvider.FilePath;

            // A false result from CopyFile is logged and sent as CloudBridgeMoveError telemetry
            // with both paths. The user is told when the window is loaded, and then the
            // application closes.
            if (!fileSystemOperations.CopyFile(sourceFilePath, destinationFile, overwrite: true))
            {
                var errorMessage = "Could not copy cloud bridge to parent directory. Source: " + sourceFilePath +
                                   " Destination: " + destinationFile;

                Log.Error(errorMessage);

                var trackData = TrackData.Create().AddErrorMessage(errorMessage);
                Track.Event(TelemetryCategory.CloudBridge, TelemetryLabel.CloudBridgeMoveError, trackData);

                if (IsMainWindowLoaded())
                {
                    viewService.ShowMessageBox(CloudBridgePreparer_CopyError,
                                               CloudBridgePreparer_MessageBoxTitle,
                                               MessageBoxButton.OK,
                                               MessageBoxImage.Error);
                }
                
                dispatcherService.BeginDispatchOnUIThread(() => (mainWindowViewModel.Value as IWindowViewModelBase).CloseCommand.Execute(null));
            }
        }

        private bool IsMainWindowLoaded()
        {
            // Runs synchronously on the UI thread, because the WPF Application and its windows can
            // only be read there; the result is true only when Application.Current and its
            // MainWindow exist and the window is loaded.
            return dispatcherService.DispatchOnUIThread(() => { return System.Windows.Application.Current?.MainWindow?.IsLoaded == true; });
        }
    }
}
