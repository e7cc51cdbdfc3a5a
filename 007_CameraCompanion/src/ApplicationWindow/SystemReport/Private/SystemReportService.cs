/*
 * Builds a zip report of machine and application state. After an optional not-logged-in
 * confirmation and a save dialog, it gathers DxDiag, service, ipconfig, event log and, when
 * online, per-device reports concurrently into a fresh temporary folder. For administrators it
 * then adds a configuration sheet, and finally zips that folder together with the application data
 * folder. ChooseFileAndGenerateSystemReportAsync is the interactive entry point: it runs
 * GenerateSystemReportAsync under a progress dialog whose cancel action cancels the shared token.
 * Cancellation observed up to the end of zipping deletes the temporary folder and any written
 * report file, and the last chosen save folder is remembered in a setting.
 */
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.ApplicationWindow.SystemReport.Private.ZipArchive;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Devices;
using CameraCompanion.OfflineMode;
using CameraCompanion.Properties;
using CameraCompanion.Session;
using CameraCompanion.Sites;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.ConfigurationSheet;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Common.FileSystem;
using Common.OS;
using Common.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CameraCompanion.ApplicationWindow.SystemReport.Private
{
	internal class SystemReportService : ISystemReportService
	{
		private const string DefaultSystemReportFilePrefix = "ObbeViaSystemReport";
		private const string SystemReportFileDateFormat = "yyyy-MM-dd_HH-mm-ss";
		/// <summary>
		/// Prefix of the per-run temporary folder name; a new Guid follows it, so repeated runs
		/// don't share a folder.
		/// </summary>
		private const string Acc = "ACC_";
		private readonly IDeviceService deviceService;
		private readonly IApplicationDataPath applicationDataPath;
		/// <summary>
		/// A factory rather than one writer, because a writer keeps every entry it was given; each
		/// report asks for a fresh one in ZipSubReportsAsync.
		/// </summary>
		private readonly Func<IZipArchiveWriter> zipArchiveWriterProvider;
		private readonly IDxDiagReport dxDiagReport;
		private readonly ICommandLineReport commandLineReport;
		private readonly IDeviceServerReport deviceServerReport;
		private readonly IEventLogs eventLogs;
		private readonly IExplorer explorer;
		private readonly IConfigurationSheetService configurationSheetService;
		private readonly IProgressService progressService;
		private readonly IFileSystemOperations fileSystemOperations;
		private readonly ISystemReportDirectorySetting systemReportDirectorySetting;
		private readonly ISiteSessionService siteSession;
		private readonly IViewService viewService;
		private readonly IErrorOverlayService errorOverlayService;
		private readonly IOfflineState offlineState;
		private readonly ICurrentUserAccessLevelService currentUserAccessLevelService;

		public SystemReportService(IDeviceService deviceService, IApplicationDataPath applicationDataPath,
			Func<IZipArchiveWriter> zipArchiveWriterProvider,
			IDxDiagReport dxDiagReport,
			ICommandLineReport commandLineReport,
			IDeviceServerReport deviceServerReport,
			IEventLogs eventLogs,
			IExplorer explorer,
			IConfigurationSheetService configurationSheetService,
			IProgressService progressService,
			IFileSystemOperations fileSystemOperations,
			ISystemReportDirectorySetting systemReportDirectorySetting,
			ISiteSessionService siteSession,
			IViewService viewService,
			IErrorOverlayService errorOverlayService,
			IOfflineState offlineState,
			ICurrentUserAccessLevelService currentUserAccessLevelService)
		{
			this.deviceService = deviceService;
			this.applicationDataPath = applicationDataPath;
			this.zipArchiveWriterProvider = zipArchiveWriterProvider;
			this.dxDiagReport = dxDiagReport;
			this.commandLineReport = commandLineReport;
			this.deviceServerReport = deviceServerReport;
			this.eventLogs = eventLogs;
			this.explorer = explorer;
			this.configurationSheetService = configurationSheetService;
			this.progressService = progressService;
			this.fileSystemOperations = fileSystemOperations;
			this.systemReportDirectorySetting = systemReportDirectorySetting;
			this.siteSession = siteSession;
			this.viewService = viewService;
			this.errorOverlayService = errorOverlayService;
			this.offlineState = offlineState;
			this.currentUserAccessLevelService = currentUserAccessLevelService;
		}

		/// <summary>
		/// Interactive flow: confirm, pick a file, generate with progress and cancel support, then
		/// show a success message. It returns early and silently if the user declines the warning,
		/// cancels the dialog, or an error overlay is pending.
		/// </summary>
		public async Task ChooseFileAndGenerateSystemReportAsync(IViewModelBase owner)
		{
			Log.Info("ControlEvent - generate system report");

			if (!ShouldGenerateSystemReport())
			{
				return;
			}

			var systemReportFileName = OpenSaveSystemReportFileDialog(owner);
			// A null name means the save dialog was cancelled; pending overlay errors also stop
			// the run before any work starts.
			if (systemReportFileName == null || errorOverlayService.AnyErrorToShow)
			{
				return;
			}

			// The token source is shared between the generation task and the dialog's cancel
			// action, which is how pressing cancel reaches every sub-report.
			var cancellationTokenSource = new CancellationTokenSource();
			// The GenerateSystemReportAsync argument is evaluated before this call, so generation
			// is already running when the progress dialog is shown; the r => r selector uses the
			// task's bool directly as the outcome.
			bool systemReportCreated = await progressService.ShowProgressDialogAsync(
				GenerateSystemReportAsync(systemReportFileName, cancellationTokenSource.Token),
				CameraCompanion.Properties.Resources.SystemReport_Title,
				Resources.SystemReport.FormatUI(),
				CameraCompanion.Properties.Resources.SystemReport_ResultText_Failed,
				r => r,
				cancelAction: cancellationTokenSource.Cancel);

			// Only a true result gets the success message; false covers both cancellation and a
			// failed zip.
			if (systemReportCreated)
			{
				viewService.ShowMessageBox(
					CameraCompanion.Properties.Resources.SystemReport_ResultText_Success,
					CameraCompanion.Properties.Resources.SystemReport_Title,
					MessageBoxButton.OK,
					MessageBoxImage.Information);
			}
		}

		/// <summary>
		/// Returns true only when the zip was saved; cancellation returns false after cleanup. Any
		/// other exception, from a sub-report or from configuration data, propagates to the caller
		/// and leaves the temporary folder in place. Pass openExplorer false to skip revealing the
		/// file.
		/// </summary>
		public async Task<bool> GenerateSystemReportAsync(string fileName, CancellationToken ct, bool openExplorer = true)
		{
			fileName.RequiresNotNull("systemReportFileName");
			Log.Info($"Generating system report: {fileName}");

			// Store all sub report files in temporary directory.
			var temporaryReportsDirectory = Path.Combine(Path.GetTempPath(), Acc + Guid.NewGuid());

			try
			{
				// These four reports start at once and write into separate subfolders of the
				// temporary directory: DxDiag, Services, IpConfig and EventLogs.
				var taskArray = new List<Task>()
				{
					CreateDxDiagReportAsync(temporaryReportsDirectory, ct),
					CreateServicesReportAsync(temporaryReportsDirectory, ct),
					CreateIpConfigReportAsync(temporaryReportsDirectory, ct),
					CreateEventLogReportsAsync(temporaryReportsDirectory, ct)
				};

				// Device reports need a live connection, so offline mode leaves out the whole
				// DeviceLogs folder.
				if (!offlineState.IsOfflineMode)
				{
					taskArray.AddRange(CreateDeviceReportTasks(temporaryReportsDirectory, ct));
				}

				// Awaiting WhenAll rethrows the first failure; a cancelled sub-report surfaces as
				// OperationCanceledException and lands in the catch below.
				await Task.WhenAll(taskArray);

				// The sheet is made only after all other reports have finished, and only for an
				// online Administrator; any other access level just logs the skip.
				if (!offlineState.IsOfflineMode && currentUserAccessLevelService.CurrentUserAccessLevel == UserAccessLevel.Administrator)
				{
					await CreateConfigurationSheetAsync(temporaryReportsDirectory, ct);
				}
				else
				{
					Log.Info("Skip creating configuration sheet.");
				}

				// A false result still falls through to cleanup, so the temporary folder is
				// removed even when the zip could not be written.
				var zipResult = await ZipAsync(fileName, temporaryReportsDirectory, ct);

				// Zipping does not take the token, so it always runs to completion; cancelling
				// during it is caught here, and CleanupWhenCanceled then deletes the freshly
				// written zip.
				ct.ThrowIfCancellationRequested();
				Cleanup(temporaryReportsDirectory);

				if (zipResult && openExplorer)
				{
					await explorer.OpenAndSelectAsync(fileName);
					Log.Info("Generating system report is done");
				}
				return zipResult;
			}
			catch (OperationCanceledException)
			{
				Log.Info("Generate system report canceled");
				CleanupWhenCanceled(temporaryReportsDirectory, fileName);
			}

			// Reached only through the cancellation catch.
			return false;
		}

		private Task CreateDxDiagReportAsync(string temporaryReportsDir, CancellationToken ct)
		{
			var reportFileName = Path.Combine(temporaryReportsDir, "DxDiag", "dxDiag.txt");
			return dxDiagReport.CreateReportAsync(reportFileName, ct);
		}

		private Task CreateServicesReportAsync(string temporaryReportsDir, CancellationToken ct)
		{
			var reportFileName = Path.Combine(temporaryReportsDir, "Services", "Services.txt");
			return commandLineReport.CreateReportAsync("Services Report", "sc.exe", "query", reportFileName, ct);
		}

		private Task CreateIpConfigReportAsync(string temporaryReportsDir, CancellationToken ct)
		{
			var reportFileName = Path.Combine(temporaryReportsDir, "IpConfig", "IpConfig.txt");
			return commandLineReport.CreateReportAsync("IpConfig Report", "ipconfig.exe", "/all", reportFileName, ct);
		}

		private Task CreateEventLogReportsAsync(string temporaryReportsDir, CancellationToken ct)
		{
			var eventLogsDir = Path.Combine(temporaryReportsDir, "EventLogs");
			return eventLogs.BackupEventLogsAsync(eventLogsDir, ct);
		}

		/// <summary>
		/// Select is lazy: GetDevices is enumerated and each device's task started when AddRange
		/// consumes the sequence. No devices means no extra tasks.
		/// </summary>
		private IEnumerable<Task> CreateDeviceReportTasks(string temporaryReportsDir, CancellationToken ct)
		{
			var reportDirectory = Path.Combine(temporaryReportsDir, "DeviceLogs");
			// Every device writes into the same DeviceLogs directory, so the device report must
			// keep file names distinct per device.
			return deviceService.GetDevices().Select(device => deviceServerReport.CreateReportAsync(device, reportDirectory, ct));
		}

		/// <summary>
		/// Failures here are logged and swallowed, so a broken sheet never loses the rest of the
		/// report. Even a cancellation caught here only logs, and the run then stops at ZipAsync's
		/// token check.
		/// </summary>
		private async Task CreateConfigurationSheetAsync(string temporaryReportsDir, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			Log.Info("Start creating configuration sheet");

			try
			{
				var siteConfigurationData = await configurationSheetService.GetConfigurationDataAsync(ct);
				ct.ThrowIfCancellationRequested();

				var file = Path.Combine(temporaryReportsDir, "ConfigurationSheet.pdf");
				await configurationSheetService.CreateConfigurationSheetAsync(file, siteConfigurationData);
			}
			catch (ConfigurationSheetException configSheetException)
			{
				Log.Warn($"Could not create configuration sheet. {configSheetException}");
			}
			catch (OperationCanceledException)
			{
				Log.Warn("Canceled configuration sheet creation.");
			}
			catch (FileNotFoundException fnfException)
			{
				Log.Warn($"Could not find file when saving configuration sheet: {fnfException}");
			}
			catch (FormatException fmtException)
			{
				Log.Warn($"Invalid format when saving configuration sheet: {fmtException}");
			}
			catch (ArgumentException argException)
			{
				Log.Warn($"Error when saving configuration sheet: {argException}");
			}
		}

		/// <summary>
		/// Turns the listed file-system exceptions into false with a warning. A cancellation
		/// requested before this point throws before anything is written.
		/// </summary>
		private async Task<bool> ZipAsync(string fileName, string temporaryReportsDir, CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();

			try
			{
				await ZipSubReportsAsync(temporaryReportsDir, fileName);
				Log.Info("Saving zip file is done. {0}", fileName);
				return true;
			}
			catch (FileNotFoundException e)
			{
				Log.Warn("Failed to save zip file to: " + fileName, e);
			}
			catch (DirectoryNotFoundException e)
			{
				Log.Warn("Failed to save zip file to: " + fileName, e);
			}
			catch (IOException e)
			{
				Log.Warn("Failed to save zip file to: " + fileName, e);
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Failed to save zip file to: " + fileName + ". Unauthorized to access file", e);
			}

			return false;
		}

		/// <summary>
		/// Archive layout: the application data folder goes under ApplicationData, and the
		/// temporary folder's subfolders and the configuration sheet sit at the archive root.
		/// </summary>
		private Task ZipSubReportsAsync(string temporaryReportsDir, string systemReportFileName)
		{
			var zipArchive = zipArchiveWriterProvider();
			zipArchive.AddFilesFromDirectory(applicationDataPath.Value, "ApplicationData");
			zipArchive.AddFilesFromDirectory(temporaryReportsDir);
			return zipArchive.SaveAsync(systemReportFileName);
		}

		/// <summary>
		/// Recursive delete that tolerates a missing folder; IO and access errors are only logged,
		/// so a locked file cannot turn a finished report into a failure.
		/// </summary>
		private static void Cleanup(string baseDirectory)
		{
			try
			{
				var directory = new DirectoryInfo(baseDirectory);
				if (directory.Exists)
				{
					directory.Delete(true);
				}
			}
			catch (IOException e)
			{
				Log.Info($"Failed to clean up directory: {baseDirectory}, {e}");
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Info($"Failed to clean up directory: {baseDirectory}, {e}");
			}
		}

		/// <summary>
		/// Removes the temporary folder and the output file, which may already exist when the
		/// cancellation was noticed after zipping.
		/// </summary>
		private static void CleanupWhenCanceled(string temporaryReportsDirectory, string fileName)
		{
			Cleanup(temporaryReportsDirectory);

			var systemReportFile = new FileInfo(fileName);
			if (systemReportFile.Exists)
			{
				systemReportFile.Delete();
			}
		}

		private bool ShouldGenerateSystemReport()
		{
			// Short-circuit: the warning box appears only outside a session, and only an explicit
			// Yes continues. Regex.Unescape turns escape sequences stored in the resource text,
			// such as \n, into real characters.
			return siteSession.InSession || viewService.ShowMessageBox(Regex.Unescape(CameraCompanion.Properties.Resources.SystemReport_NotLoggedInWarningText), CameraCompanion.Properties.Resources.SystemReport_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
		}

		private string OpenSaveSystemReportFileDialog(IViewModelBase owner)
		{
			// A remembered folder that no longer exists is reset to the default, so the dialog
			// never opens in a missing location.
			if (!fileSystemOperations.DirectoryExists(systemReportDirectorySetting.Value))
			{
				systemReportDirectorySetting.Value = systemReportDirectorySetting.DefaultValue;
			}

			// Suggested name is the prefix plus the current local time, for example
			// ObbeViaSystemReport2024-01-31_14-05-09.zip.
			var generateFileName = fileSystemOperations.GetTimestampedFileName(DefaultSystemReportFilePrefix,
				DateTime.Now, ".zip", SystemReportFileDateFormat);
			var saveFileDialogSettings = new SaveFileDialogSettings()
			{
				Filter = CameraCompanion.Properties.Resources.SystemReport_SaveFileFilter,
				InitialDirectory = systemReportDirectorySetting.Value,
				FileName = generateFileName
			};

			var result = viewService.ShowSaveFileDialog(owner, saveFileDialogSettings);
			// Only an explicit true counts as confirmation; anything else returns null to the
			// caller.
			if (result == true)
			{
				// Remembers the chosen folder so the next report's dialog starts there.
				systemReportDirectorySetting.Value = Path.GetDirectoryName(saveFileDialogSettings.FileName);
				return saveFileDialogSettings.FileName;
			}

			return null;
		}
	}
}
