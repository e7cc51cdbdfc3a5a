/*
 * Backs the command that saves a site configuration sheet. It asks the user for a PDF path,
 * fetches configuration data from all devices under a progress dialog that can be cancelled, and
 * asks whether to go on if any camera has an error. It then writes the sheet and opens it with the
 * shell. The command is enabled only while at least one camera exists. The last folder used is
 * held in a static field, so all instances share it and it is offered as the start folder next
 * time. Expected failures are logged and not rethrown.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Devices.DeviceConnection;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.Cameras;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Properties;
using Common.OS;
using Common.Telemetering;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace CameraCompanion.Sites.ConfigurationSheet.Private
{
    internal class ConfigurationSheetControlViewModel : ViewModelBase
    {
        private const string FilenameTemplate = "{0}.pdf";
        /// <summary>
        /// The user's Personal (Documents) folder, used until a save has set lastSaveDirectory.
        /// </summary>
        private static readonly string DefaultSaveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        private readonly IConfigurationSheetService configurationSheetService;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly ISiteService siteService;
        private readonly ICameraService cameraService;
        private readonly IShell shell;
        private readonly IErrorOverlayService errorOverlayService;
        /// <summary>
        /// Static, so the folder persists across instances for the life of the process.
        /// </summary>
        private static string lastSaveDirectory;

        public ConfigurationSheetControlViewModel(IConfigurationSheetService configurationSheetService, IProgressService progressService, IViewService viewService, ISiteService siteService, ICameraService cameraService, IShell shell, IErrorOverlayService errorOverlayService)
        {
            this.configurationSheetService = configurationSheetService;
            this.progressService = progressService;
            this.viewService = viewService;
            this.siteService = siteService;
            this.cameraService = cameraService;
            this.shell = shell;
            this.errorOverlayService = errorOverlayService;
            SaveCommandAsync = new RelayCommandAsync(SaveConfigurationSheetAsync, CanCreateConfigurationDocument);
        }

        public ICommand SaveCommandAsync { get; }

        private async Task SaveConfigurationSheetAsync()
        {
            Log.Info("Control Event - Started saving a configuration sheet for the site");

            SaveFileDialogSettings saveFileDialogSettings = GetSaveFileDialogSettings();

            // Comparing with true treats any other dialog result as a cancel.
            if (viewService.ShowSaveFileDialog(this, saveFileDialogSettings) == true)
            {
                // Returning here also skips the update of lastSaveDirectory below.
                if (errorOverlayService.AnyErrorToShow)
                {
                    return;
                }

                var filePath = saveFileDialogSettings.FileName;

                try
                {
                    // Cancel is passed to the dialog as its cancel action, so cancelling the
                    // dialog cancels the token given to the data fetch.
                    var cts = new CancellationTokenSource();

                    // The generation task starts when it is created and the dialog waits for it;
                    // the selector passes its bool through, true only when the sheet was written
                    // and false when the user declined to continue.
                    if (await progressService.ShowProgressDialogAsync(GenerateConfigurationSheetAsync(filePath, cts.Token), Resources.ConfigSheet_Title, Resources.ConfigSheet_ProgressText, Resources.ConfigSheet_UnableToSave, result => result, cancelAction: cts.Cancel))
                    {
                        Log.Info("Finished saving configuration sheet: {0}", filePath);
                        await shell.StartAsync(filePath);
                    }
                }
                catch (ConfigurationSheetException ex)
                {
                    // FileNotFoundException is caught before IOException because it derives from
                    // it; any exception type not listed here propagates to the caller.
                    Log.Warn($"Could not create configuration sheet. {ex}");
                }
                catch (OperationCanceledException)
                {
                    Log.Info("Canceled configuration sheet creation.");
                }
                catch (FileNotFoundException ex)
                {
                    Log.Error("Could not find file when saving configuration sheet: {0}", ex);
                }
                catch (FormatException ex)
                {
                    Log.Error("Invalid format when saving configuration sheet: {0}", ex);
                }
                catch (ArgumentException ex)
                {
                    Log.Error("Error when saving configuration sheet: {0}", ex);
                }
                catch (IOException ex)
                {
                    Log.Info("IOException when saving configuration sheet: {0}", ex);
                }

                // Reached after success, decline, or any caught failure, but not when an uncaught
                // exception propagates.
                lastSaveDirectory = Path.GetDirectoryName(saveFileDialogSettings.FileName);
            }
        }

        /// <summary>
        /// Indicates whether configuration sheet can be created or not.
        /// </summary>
        /// <returns>true, if configuration sheet can be created.</returns>
        private bool CanCreateConfigurationDocument()
        {
            return cameraService.Cameras.Any();
        }

        private SaveFileDialogSettings GetSaveFileDialogSettings()
        {
            var fileName = string.Empty;
            if (siteService.TryGetCurrentSite(out var site))
            {
                // A site named "Lobby" gives "Lobby.pdf"; with no current site the suggested name
                // stays empty.
                fileName = ConfigurationSheetControlViewModelHelper.RemoveInvalidCharacters(string.Format(CultureInfo.InvariantCulture, FilenameTemplate, site.Name), FilenameTemplate);
            }

            return new SaveFileDialogSettings
            {
                InitialDirectory = lastSaveDirectory ?? DefaultSaveDirectory,
                FileName = fileName,
                Filter = Resources.ConfigurationSheetControlViewModel_PDFDocument
            };
        }

        private async Task<bool> GenerateConfigurationSheetAsync(string filePath, CancellationToken ct)
        {
            Log.Debug("Performance - Started getting configuration sheet data.");
            var stopWatch = Stopwatch.StartNew();

            // Only this fetch receives the token, so cancelling after it completes does not stop
            // the sheet from being written.
            var configurationData = await configurationSheetService.GetConfigurationDataAsync(ct);

            stopWatch.Stop();
            Log.Debug("Performance - Finished fetching config sheet data after {0} seconds.", stopWatch.Elapsed.TotalSeconds);

            var camerasWithError = configurationData.CameraConfigurations.Count(HasError);

            // The short circuit means the user is asked only when at least one camera has an
            // error.
            if (camerasWithError == 0 || ContinueIfError(camerasWithError))
            {
                await configurationSheetService.CreateConfigurationSheetAsync(filePath, configurationData);
                return true;
            }
            return false;
        }

        private bool ContinueIfError(int camerasWithError)
        {
            // One camera gets the singular text; for three, the plural text is formatted with 3.
            var messageBoxText = camerasWithError == 1
                ? Resources.ConfigSheet_CameraHasErrorWarning
                : string.Format(CultureInfo.InvariantCulture, Resources.ConfigSheet_CamerasHaveErrorWarning, camerasWithError);

            var messageBoxResult = viewService.ShowMessageBoxWithTelemetry(this, messageBoxText, Resources.ConfigSheet_Title,
                MessageBoxButton.YesNo, MessageBoxImage.Warning, TelemetryResources.ContinueWithCameraError);
            // Any answer other than Yes stops the sheet from being written.
            return messageBoxResult == MessageBoxResult.Yes;
        }

        private static bool HasError(CameraConfigurationData configurationData)
        {
            // A camera with no storage counts as storage OK, so only its connection status can
            // mark it as an error.
            bool isCorrectStorage = configurationData.CameraStorageData.Storage?.IsDatabaseOk ?? true;
            return configurationData.ConnectionStatus != ConnectionStatus.Ok || !isCorrectStorage;
        }
    }
}
