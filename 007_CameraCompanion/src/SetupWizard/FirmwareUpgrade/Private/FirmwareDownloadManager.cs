/*
 * Downloads one firmware image and reports progress while it runs. The public
 * DownloadFirmwareAsync works out the target path and writes into a ".part" file through the
 * private overload. It renames that file to the final name only after the download succeeded and
 * the stream was closed. The private overload turns any non-fatal service error into false, which
 * the caller turns into a null result, while cancellation still propagates. Progress values go out
 * as mediator notifications tagged with the firmware id.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.ExceptionHandling;
using Telvonex.Web.Firmware;
using Common.Mediating;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    using Log = Telvonex.Core.Logging.Log;

    [SingleInstance]
    internal class FirmwareDownloadManager : IFirmwareDownloadManager
    {
        private readonly IFirmwareService firmwareService;
        private readonly IFirmwareFileOperations firmwareFileOperations;
        private readonly IMediator mediator;

        public FirmwareDownloadManager(IFirmwareFileOperations firmwareFileOperations, IFirmwareService firmwareService, IMediator mediator)
        {
            this.firmwareFileOperations = firmwareFileOperations;
            this.firmwareService = firmwareService;
            this.mediator = mediator;
            // Runs once for each instance, so the service is configured before any download call
            // reaches it.
            firmwareService.Initialize(FirmwareServiceConstants.ApiKey, FirmwareServiceConstants.BaseUrl);
        }

        public async Task<string> DownloadFirmwareAsync(string firmwareVersion, int firmwareId, string modelName, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(firmwareVersion);
            Parameter.RequiresNotNullOrWhiteSpace(modelName);

            var filePath = firmwareFileOperations.GetFirmwarePath(firmwareId, firmwareVersion, modelName);
            // Writing to a separate name keeps an incomplete download from ever sitting at the
            // final path.
            var tempFilePath = filePath + ".part";

            using (var fileStream = firmwareFileOperations.CreateFirmwareFile(tempFilePath))
            {
                // On a non-fatal download error no path is returned; only the ".part" file exists
                // on disk.
                if (!await DownloadFirmwareAsync(firmwareId, new Progress<double>(progress =>
                {
                    ReportFirmwareDownloadProgress(firmwareId, progress);
                }), fileStream, ct))
                {
                    return null;
                }
            }

            // Runs after the using block has disposed the stream, so the file is closed before it
            // is renamed; only the bare file name is passed as the new name.
            await firmwareFileOperations.RenameFirmwareFileAsync(tempFilePath, Path.GetFileName(filePath));

            return filePath;
        }

        private void ReportFirmwareDownloadProgress(int firmwareId, double progress)
        {
            // Each progress value becomes its own notification carrying the firmware id, so
            // listeners can tell parallel downloads apart.
            mediator.NotifyNewData(new FirmwareDownloadProgressNotification(firmwareId, progress));
        }

        private async Task<bool> DownloadFirmwareAsync(int firmwareId, IProgress<double> progress, Stream fileStream, CancellationToken ct)
        {
            try
            {
                await firmwareService.DownloadAsync(firmwareId, fileStream, progress, ct);
            }
            catch (OperationCanceledException)
            {
                // Caught first so that cancellation reaches the caller as an exception, instead of
                // being logged and turned into false by the next handler.
                throw;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error while trying to download firmware id {firmwareId}. {ex}.");
                return false;
            }

            return true;
        }
    }
}
