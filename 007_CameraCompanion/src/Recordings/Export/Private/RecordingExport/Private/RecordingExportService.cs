/*
 * Exports recorded camera clips either to local files or, when external is set, to an external
 * disk through a job run on the recording device, and folds the per-clip outcomes into one result.
 * ExportRecordingsAsync copies the file player and sums clip lengths. GroupAndExportAsync then
 * groups the cameras, ExportClipsForCamerasAsync walks each group and ExportClipsAsync walks each
 * camera's clips. ExportClipAsync sends each clip either to RunExportAsync, which streams the
 * recording through the filter chain, or to RunExternalExportAsync, which polls the device job.
 * Progress travels back as elapsed clip time through one shared progress object, which turns it
 * into a fraction of the whole export.
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using CameraCompanion.NorraRia.CloudBridge;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Recordings.Playback.Scheduling;
    using CameraCompanion.Recordings.RecordedVideoProvider;
    using CameraCompanion.Wrappers.Vapix.ExportRecording;
    using global::Common.Extensions;
    using global::Common.FileSystem;
    using global::Common.OS;
    using Polly;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Vapix.ExportRecording;
    using ExportFormat = CameraCompanion.Recordings.Export.Private.RecordingExport.ExportFormat;
    using global::NorraRia.CloudBridge.Configuration;
    using CameraCompanion.Cameras.TiltOrientations;

    /// <summary>
    /// Stateless between calls apart from its injected services; every export call carries its own
    /// progress, cancellation token and result list.
    /// </summary>
    internal class RecordingExportService : IRecordingExportService
    {
        /// <summary>
        /// Factory that turns a path into an IFile; used only to delete a partly written target
        /// after a failed export.
        /// </summary>
        private readonly Func<string, IFile> fileProvider;
        private readonly IFilePlayerExporter filePlayerExporter;
        private readonly IShell shell;
        private readonly IFileSystemOperations fileSystemOperations;
        private readonly IOpenExportFolderSetting openExportFolderSetting;
        private readonly IExportGroupService exportGroupService;
        private readonly IFilterThreadSessionHelper filterThreadSessionHelper;
        private readonly INameService nameService;
        private readonly IExportFormatSetting exportFormatSetting;
        private readonly IExportRecordingClientWrapper exportRecordingClientWrapper;
        private readonly IExportFormatService exportFormatService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IRecordedVideoProviderService recordedVideoProviderService;
        private readonly ICloudBridgeService cloudBridgeService;

        /// <summary>
        /// Stores the injected services as given, with no null checks, so a missing dependency only
        /// surfaces when the member that uses it runs.
        /// </summary>
        public RecordingExportService(
            Func<string, IFile> fileProvider,
            IFilePlayerExporter filePlayerExporter,
            IShell shell,
            IFileSystemOperations fileSystemOperations,
            IOpenExportFolderSetting openExportFolderSetting,
            IExportFormatSetting exportFormatSetting,
            IExportGroupService exportGroupService,
            IFilterThreadSessionHelper filterThreadSessionHelper,
            INameService nameService,
            IExportRecordingClientWrapper exportRecordingClientWrapper,
            IExportFormatService exportFormatService,
            ITiltOrientationService tiltOrientationService,
            IRecordedVideoProviderService recordedVideoProviderService,
            ICloudBridgeService cloudBridgeService)
        {
            this.fileProvider = fileProvider;
            this.filePlayerExporter = filePlayerExporter;
            this.shell = shell;
            this.fileSystemOperations = fileSystemOperations;
            this.openExportFolderSetting = openExportFolderSetting;
            this.exportFormatSetting = exportFormatSetting;
            this.exportGroupService = exportGroupService;
            this.filterThreadSessionHelper = filterThreadSessionHelper;
            this.nameService = nameService;
            this.exportRecordingClientWrapper = exportRecordingClientWrapper;
            this.exportFormatService = exportFormatService;
            this.tiltOrientationService = tiltOrientationService;
            this.cloudBridgeService = cloudBridgeService;

            this.recordedVideoProviderService = recordedVideoProviderService;
        }

        /// <summary>
        /// Read from the setting on every access, so it reflects the current setting rather than a
        /// value captured at construction.
        /// </summary>
        public ExportFormat SelectedExportFormat => this.exportFormatSetting.Value.ExportFormat;

        public async Task<ExportResult> ExportRecordingsAsync(
            Dictionary<Camera, IList<RecordingClip>> recordingsToExport,
            string targetDirectoryPath,
            string digitalSignature,
            IProgressProducer<double> totalExportProgress = null,
            CancellationToken cancellationToken = default(CancellationToken),
            bool external = false)
        {
            // An empty dictionary is rejected here. A null or empty digitalSignature is allowed
            // and only marks the export as unsigned in telemetry.
            Parameter.RequiresNotNull(recordingsToExport);
            Parameter.RequiresNotNull(targetDirectoryPath);
            Parameter.Requires(recordingsToExport.Count > 0);

            // The file player is copied into the target folder before any clip is touched. If the
            // copy fails, the method returns AllExportsFailed at once, even if cancellation was
            // requested.
            var copyFilePlayerResult = await this.filePlayerExporter.CopyFilePlayerAsync(targetDirectoryPath).ConfigureAwait(false);
            if (!copyFilePlayerResult)
            {
                return ExportResult.AllExportsFailed;
            }

            // Substituting the no-op producer lets the progress callback below report without null
            // checks.
            totalExportProgress = totalExportProgress ?? Telvonex.Core.Threading.Progress<double>.None;

            // Total requested clip time across all cameras is the denominator for progress. For
            // clips of 10 and 30 minutes, totalDuration is 40 minutes.
            TimeSpan totalDuration = TimeSpan.Zero;
            foreach (var key in recordingsToExport.Values)
            {
                foreach (var request in key)
                {
                    totalDuration += (request.ClipStopTime - request.ClipStartTime);
                }
            }

            TimeSpan totalTimeReported = TimeSpan.Zero;
            // Each report adds elapsed clip time to the running total and publishes the ratio.
            // With 40 minutes in total and 10 minutes reported so far, it reports 0.25. If every
            // clip has zero length, totalDuration is zero and the double division yields NaN or
            // infinity.
            var relativeExportProgress = new Telvonex.Core.Threading.Progress<TimeSpan>((reportedTime) =>
            {
                totalTimeReported += reportedTime;
                totalExportProgress.Report(totalTimeReported.Ticks / (double)totalDuration.Ticks);
            });

            var individualResults = await this.GroupAndExportAsync(
                recordingsToExport,
                targetDirectoryPath,
                digitalSignature,
                relativeExportProgress,
                cancellationToken,
                external);

            // OneOrMoreFailed is the fallback when no branch below matches, for example a mix of
            // Successful and Failed.
            var result = ExportResult.OneOrMoreFailed;

            var resultsList = individualResults.ToList();
            // The branches are checked in order. An empty list matches the first one, because All
            // is true for no elements.
            if (resultsList.All(result => result == IndividualExportResult.Successful))
            {
                result = ExportResult.AllExportsSuccessful;
            }
            else if (resultsList.All(result => result == IndividualExportResult.MediaRuntimeException))
            {
                result = ExportResult.MediaRuntimeException;
            }
            else if (resultsList.All(result => result == IndividualExportResult.Failed || result == IndividualExportResult.MediaRuntimeException))
            {
                result = ExportResult.AllExportsFailed;
            }
            else if (resultsList.Any(result => result == IndividualExportResult.UnusableExternalDisk))
            {
                result = ExportResult.UnusableExternalDisk;
            }

            // The folder is opened for partial failures too, but never for external exports, whose
            // files are not written to targetDirectoryPath.
            if (result != ExportResult.AllExportsFailed &&
                result != ExportResult.MediaRuntimeException &&
                !external)
            {
                Log.Info("Export completed, the export folder is opened.");
                // Started without being awaited, so the result is returned without waiting for the
                // shell.
                this.OpenTargetDirectoryAsync(targetDirectoryPath).FailOnFaulted();
            }

            // Cancellation overrides every other outcome. The check runs after the folder-open
            // decision, so a canceled local export can still open the folder.
            if (cancellationToken.IsCancellationRequested)
            {
                result = ExportResult.Canceled;
            }

            return result;
        }

        private async Task<IEnumerable<IndividualExportResult>> GroupAndExportAsync(
            Dictionary<Camera, IList<RecordingClip>> recordingsToExport,
            string targetDirectoryPath,
            string digitalSignature,
            Telvonex.Core.Threading.Progress<TimeSpan> relativeExportProgress,
            CancellationToken cancellationToken,
            bool external = false)
        {
            // The camera grouping is awaited first, and then each group's results are flattened
            // into a single sequence of per-clip results.
            return await Log.Context(async () =>
            {
                var groupedCameras = await exportGroupService.GroupAsync(recordingsToExport.Keys);

                // Serial numbers are joined only for the start and finish log lines.
                var joinKeys = string.Join(", ", recordingsToExport.Keys.Select(c => c.SerialNumber));
                Log.Info($"RecordingExport: Starting recording export for cameras {joinKeys}.");

                var exportResults = await groupedCameras
                    .SelectManyAsync(groupedCamera =>
                        this.ExportClipsForCamerasAsync(
                            groupedCamera,
                            recordingsToExport,
                            targetDirectoryPath,
                            digitalSignature,
                            cancellationToken,
                            relativeExportProgress,
                            external));

                Log.Debug($"RecordingExport: Finished exporting recordings for cameras {joinKeys}.");

                return exportResults;
            });
        }

        /// <summary>
        /// Cameras in one group are exported one after another, and their results are appended in
        /// camera order.
        /// </summary>
        private async Task<IEnumerable<IndividualExportResult>> ExportClipsForCamerasAsync(
            IEnumerable<Camera> cameras,
            Dictionary<Camera, IList<RecordingClip>> recordingsToExport,
            string targetDirectoryPath,
            string digitalSignature,
            CancellationToken cancellationToken,
            Telvonex.Core.Threading.Progress<TimeSpan> relativeExportProgress,
            bool external = false)
        {
            var result = new List<IndividualExportResult>();

            foreach (var camera in cameras)
            {
                // Uses the device's display name if one is known, otherwise the serial number.
                // This name becomes the prefix of the exported file names.
                var name = this.nameService.TryGetName(camera.Id, out var deviceName) ? deviceName : camera.SerialNumber.ToString();

                var exportResults = await this.ExportClipsAsync(
                    camera,
                    name,
                    recordingsToExport.First(r => r.Key == camera).Value,
                    targetDirectoryPath,
                    digitalSignature,
                    cancellationToken,
                    relativeExportProgress,
                    external);

                result = result.Concat(exportResults).ToList();

                // An unusable external disk stops the remaining cameras of this group from being
                // attempted.
                if (exportResults.Any(individualResult => individualResult == IndividualExportResult.UnusableExternalDisk))
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one result per clip it reached. The list is shorter than the clip list only when
        /// an unusable disk ends the loop early.
        /// </summary>
        private async Task<IEnumerable<IndividualExportResult>> ExportClipsAsync(
            Camera camera,
            string name,
            IEnumerable<RecordingClip> recordingsToExport,
            string targetDirectoryPath,
            string digitalSignature,
            CancellationToken cancellationToken,
            Telvonex.Core.Threading.Progress<TimeSpan> relativeExportProgress,
            bool external = false)
        {
            var exportResults = new List<IndividualExportResult>();

            await Log.Context(async () =>
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    Log.Info($"RecordingExport: Exporting recordings for camera {camera.SerialNumber}.");
                }

                foreach (var recording in recordingsToExport)
                {
                    // Once cancellation is requested, each remaining clip is recorded as Failed
                    // without contacting the device. This keeps one result per clip, so the caller
                    // can still see that not everything succeeded.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        exportResults.Add(IndividualExportResult.Failed);
                        continue;
                    }

                    // The format is fetched per clip, so it can change between clips of the same
                    // camera.
                    var exportFormat = await exportFormatService.GetExportFormatAsync(camera);

                    var result = await this.ExportClipAsync(camera,
                        recording,
                        this.GetTargetFilepath(targetDirectoryPath, name, recording.ClipStartTime, exportFormat),
                        digitalSignature,
                        exportFormat,
                        relativeExportProgress,
                        cancellationToken,
                        external,
                        this.fileSystemOperations.GetTimestampedFileName(name, recording.ClipStartTime.ToLocalTime(), ".mkv"));

                    exportResults.Add(result);

                    // A disk that cannot be used will fail every following clip, so the loop stops
                    // here instead of trying them.
                    if (result == IndividualExportResult.UnusableExternalDisk)
                    {
                        Log.Warn("The external disk is unusable. Cancelling export.");
                        break;
                    }
                }

                Log.Debug($"RecordingExport: Finished exporting recordings for camera {camera.SerialNumber}.");
            });
            return exportResults;
        }

        private async Task OpenTargetDirectoryAsync(string targetDirectoryPath)
        {
            // The folder is opened only when the user setting allows it.
            if (this.openExportFolderSetting.Value)
            {
                await this.shell.StartAsync(targetDirectoryPath, "");
            }
        }

        private async Task<IndividualExportResult> ExportClipAsync(
            Camera camera,
            RecordingClip recordingClip,
            string targetFilePath,
            string digitalSignature,
            ExportFormat exportFormat,
            IProgressProducer<TimeSpan> relativeExportProgress,
            CancellationToken ct = default(CancellationToken),
            bool external = false,
            string externalTargetFilePath = null)
        {
            // Preconditions on the clip's recording id and target path; a violation is thrown
            // before the try block below, so it is not turned into a Failed result.
            Parameter.RequiresNotNull(recordingClip.RecordingId, "recordingIdentifier");
            Parameter.RequiresNotNull(targetFilePath, nameof(targetFilePath));

            // Resolves which device serves this camera's recordings; the export requests below go
            // to that device rather than necessarily to the camera itself.
            var device = await this.recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, ct);

            Log.Info(
                $"Asynchronous export, camera: {camera.SerialNumber}, recorded video provider: {device.SerialNumber}, " +
                $"recording id: {recordingClip.RecordingId}, start time: {recordingClip.ClipStartTime.AsLogFormat()}, stop time: {recordingClip.ClipStopTime.AsLogFormat()}, " +
                $"target file: {targetFilePath}");

            // Runs after the log line, so the log shows the path before any suffix is added.
            targetFilePath = this.AddSuffixIfFileExists(targetFilePath);

            // Null when the cloud bridge has no configuration for this camera's serial number; it
            // is passed to telemetry as is.
            CommunicationModeStatus? communicationModeStatus = await this.GetCommunicationModeStatusAsync(camera);

            // A fresh id ties the started, ended and exception telemetry events of this single
            // clip together.
            var telemetryId = Guid.NewGuid();
            RecordingExportTelemetryHelper.SendStartedTelemetry(telemetryId, camera.SerialNumber, recordingClip.ClipLength, !string.IsNullOrEmpty(digitalSignature), exportFormat, recordingClip.RecordingCategory, recordingClip.Recording.FrameRate, recordingClip.Recording.Width, recordingClip.Recording.Height, communicationModeStatus);

            // Started only inside RunExportAsync just before the filter chain runs. Failures
            // before that point, and every external export, report zero elapsed time.
            var stopwatch = new Stopwatch();

            try
            {
                if (external)
                {
                    return await this.RunExternalExportAsync(recordingClip, ct, externalTargetFilePath, device, relativeExportProgress);
                }

                // Non-exception outcomes returned from either path, including Failed, leave the
                // target file in place. Deletion below runs only after an exception.
                return await this.RunExportAsync(camera, recordingClip, targetFilePath, digitalSignature, exportFormat, relativeExportProgress, ct, device, stopwatch, telemetryId);
            }
            catch (OperationCanceledException ex)
            {
                RecordingExportTelemetryHelper.SendTelemetryException(telemetryId, camera.SerialNumber, stopwatch.Elapsed, ex);
                Log.Warn("The export was canceled.");
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                RecordingExportTelemetryHelper.SendTelemetryException(telemetryId, camera.SerialNumber, stopwatch.Elapsed, ex);
                Log.Warn($"Export recording failed. {ex}");
            }

            // Removes a partly written local file before reporting failure.
            this.TryDeleteTargetFile(targetFilePath, exportFormat);
            return IndividualExportResult.Failed;
        }

        private async Task<IndividualExportResult> RunExportAsync(
            Camera camera, RecordingClip recordingClip, string targetFilePath,
            string digitalSignature, ExportFormat exportFormat,
            IProgressProducer<TimeSpan> relativeExportProgress,
            CancellationToken ct, Device device,
            Stopwatch stopwatch, Guid telemetryId)
        {
            // Both requests below use the same request built from the clip's requested start and
            // stop times.
            var exportRequest = new ExportRecordingRequest(recordingClip.RecordingId, recordingClip.Recording.DiskId, recordingClip.ClipStartTime, recordingClip.ClipStopTime);

            var recordingPropertiesTask = this.exportRecordingClientWrapper.GetRecordingPropertiesAsync(device, exportRequest, ct);

            Log.Debug($"Getting Export recording properties for: RecordingId: {recordingClip.RecordingId}, " +
                      $"DiskId: {recordingClip.Recording.DiskId}, ClipStartTime: {recordingClip.ClipStartTime}, " +
                      $"ClipStopTime: {recordingClip.ClipStopTime}");

            // The properties request and the recording stream request are started before either is
            // awaited, so they run at the same time.
            var matroskaStreamTask = this.exportRecordingClientWrapper.GetRecordingAsync(device, exportRequest, ct);

            await Task.WhenAll(recordingPropertiesTask, matroskaStreamTask);
            var recordingPropertiesResult = await recordingPropertiesTask;
            // Both tasks have already completed, so these awaits only unwrap their results.
            var matroskaStream = await matroskaStreamTask;

            // The finally block disposes the stream on every exit from here on, including the two
            // early Failed returns when the properties are unusable.
            try
            {
                if (recordingPropertiesResult.HasError)
                {
                    Log.Warn($"Request of properties resulted in error: {recordingPropertiesResult.Error.Message}");
                    return IndividualExportResult.Failed;
                }

                var recordingProperties = recordingPropertiesResult.Data;
                if (recordingProperties == null)
                {
                    Log.Warn("Retrieved recording properties was null.");
                    return IndividualExportResult.Failed;
                }

                Log.Debug($"Export recording properties result: RecordingId: {recordingProperties.RecordingId}, " +
                          $"StartTime: {recordingProperties.StartTime}, StopTime: {recordingProperties.StopTime}, " +
                          $"EstimatedFileSize: {recordingProperties.EstimatedFileSize}, ExportFormat: {recordingProperties.ExportFormat}");

                // The timestamp burn-in resolution comes from the recording's stored width and
                // height, not from the properties response.
                var timestampBurnInResolution = new Size(recordingClip.Recording.Width, recordingClip.Recording.Height);
                var tiltOrientation = await this.tiltOrientationService.GetAsync(camera.SerialNumber, ct);

                // The file attributes take the start and stop times reported by the device, not
                // the clip's requested times.
                var fileAttributes = new FileAttributes(
                    tiltOrientation,
                    recordingProperties.StartTime,
                    recordingProperties.StopTime,
                    recordingClip.Recording.FrameRate,
                    timestampBurnInResolution,
                    recordingClip.RecordingCategory);

                // Timing covers only the filter chain run, which is what the ended telemetry
                // reports.
                stopwatch.Start();

                // Reports progress as elapsed clip time through the shared progress object and
                // honors the cancellation token.
                await this.filterThreadSessionHelper
                    .RunFilterChainAsync(camera, matroskaStream, fileAttributes, targetFilePath, digitalSignature, exportFormat, relativeExportProgress, ct);
                RecordingExportTelemetryHelper.SendEndedTelemetry(telemetryId, camera.SerialNumber, stopwatch.Elapsed);
                return IndividualExportResult.Successful;
            }
            finally
            {
                matroskaStream?.Dispose();
            }
        }

        /// <summary>
        /// Runs the export as a device-side job that writes to an external disk, then polls it
        /// until it leaves the Running state.
        /// </summary>
        private async Task<IndividualExportResult> RunExternalExportAsync(
            RecordingClip recordingClip,
            CancellationToken ct,
            string externalTargetFilePath,
            Device device,
            IProgressProducer<TimeSpan> relativeExportProgress)
        {
            var request = new ExportRecordingRequest(
                recordingClip.RecordingId, 
                recordingClip.Recording.DiskId, 
                recordingClip.ClipStartTime, 
                recordingClip.ClipStopTime,
                externalTargetFilePath);

            // The properties request only checks that the clip can be exported and fetches the
            // device's actual start and stop times; no data is streamed here.
            var result = await this.exportRecordingClientWrapper.GetRecordingPropertiesAsync(device, request, ct);
            if (result.HasError)
            {
                Log.Warn($"Request of properties resulted in error: {result.Error.Message}");
                return IndividualExportResult.Failed;
            }

            var body = result.Data;
            if (body == null)
            {
                Log.Warn("Retrieved recording properties was null.");
                return IndividualExportResult.Failed;
            }

            // Rebuilt with the device-reported times, so the export job covers exactly the span
            // the device returned in the properties.
            request = new ExportRecordingRequest(recordingClip.RecordingId, recordingClip.Recording.DiskId, body.StartTime, body.StopTime, externalTargetFilePath);
            Log.Debug($"Export recording properties result: RecordingId: {recordingClip.RecordingId}, " +
                      $"StartTime: {body.StartTime}, StopTime: {body.StopTime}, " +
                      $"EstimatedFileSize: {body.EstimatedFileSize}, ExportFormat: {body.ExportFormat}");

            var statusResult = await this.exportRecordingClientWrapper.ExportToExternalAsync(device, request, ct);
            if (statusResult.HasError)
            {
                Log.Warn($"Request of properties resulted in error: {statusResult.Error.Message}");
                // Only this error code maps to UnusableExternalDisk, which makes callers skip the
                // remaining clips and cameras; every other error is a plain Failed.
                if (statusResult.Error.Code == ExternalExportErrorCodes.UnusableExternalDisk)
                {
                    return IndividualExportResult.UnusableExternalDisk;
                }

                return IndividualExportResult.Failed;
            }

            var jobId = statusResult.Data;

            // Progress is scaled by the requested clip length, not by the device-reported span.
            double duration = (recordingClip.ClipStopTime - recordingClip.ClipStartTime).TotalMilliseconds;
            int priorProgress = 0;
            bool statusHasError = false;

            // Polls again while the job reports Running, with no wait between polls and no retry
            // limit. The loop ends only when another status comes back or an exception escapes.
            // Cancellation escapes as the OperationCanceledException thrown inside the progress
            // call, because this policy handles results, not exceptions.
            await Policy
                .HandleResult<ExternalExportStatus>(r => r == ExternalExportStatus.Running)
                .RetryForeverAsync()
                .ExecuteAsync(async () =>
                {
                    var progressReport = await this.ReportExternalExportProgressAsync(device, jobId, duration, priorProgress, relativeExportProgress, ct);
                    ExternalExportStatus status = progressReport.Status;
                    statusHasError = status == ExternalExportStatus.Fail;
                    // Feeding the last reported percentage back in means each poll reports only
                    // the new increase.
                    priorProgress = progressReport.Progress;
                    return status;
                });

            // Any final status other than Fail, including anything that is neither Running nor
            // Fail, counts as success.
            if (statusHasError)
            {
                return IndividualExportResult.Failed;
            }

            Log.Debug($"Successfully exported recordingClip {recordingClip.RecordingId} to external USB.");
            return IndividualExportResult.Successful;
        }

        private async Task<CommunicationModeStatus?> GetCommunicationModeStatusAsync(Camera camera)
        {
            // Uses CancellationToken.None, so cancelling the export does not interrupt this
            // lookup.
            CommunicationModeStatus? communicationModeStatus =
                (await this.cloudBridgeService.GetDeviceConfigurationsAsync(CancellationToken.None))
                .FirstOrDefault(c => c.SerialNumber == camera.SerialNumber)
                ?.CommunicationMode;

            return communicationModeStatus;
        }

        /// <summary>
        /// Finds a file name that does not clash with files already in the target directory. Names
        /// are compared without extensions, so an existing file with the same stem but a different
        /// extension still counts as taken.
        /// </summary>
        private string AddSuffixIfFileExists(string targetFilePath)
        {
            string directoryPath = Path.GetDirectoryName(targetFilePath);
            // A path with no directory part is returned unchanged, with no check for clashes.
            if (string.IsNullOrWhiteSpace(directoryPath))
            {
                return targetFilePath;
            }

            string fileName = Path.GetFileNameWithoutExtension(targetFilePath);
            string fileNameWithSuffix = this.fileSystemOperations.EnumerateFiles(directoryPath)
                .Select(Path.GetFileNameWithoutExtension)
                .GetUniqueName(fileName);

            // The combined path holds only the name without its extension. TryDeleteTargetFile
            // adds the extension back with ChangeExtension.
            return Path.Combine(directoryPath, fileNameWithSuffix);
        }

        private void TryDeleteTargetFile(string filePath, ExportFormat exportFormat)
        {
            // The extension comes from the export format, so the deletion targets the file
            // actually produced for that format.
            filePath = Path.ChangeExtension(filePath, GetFileExtension(exportFormat));
            var fileToDelete = this.fileProvider(filePath);

            // Only IOException and UnauthorizedAccessException are logged and swallowed; any other
            // exception from the delete propagates to the caller.
            try
            {
                fileToDelete.DeleteIfExisting();
            }
            catch (IOException exception)
            {
                Log.Warn("Could not delete file \"{0}\": {1}", filePath, exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Warn("Could not delete file \"{0}\": {1}", filePath, exception);
            }
        }

        /// <summary>
        /// Asf maps to .asf; every other format maps to .mp4.
        /// </summary>
        private static string GetFileExtension(ExportFormat exportFormat) =>
            exportFormat == ExportFormat.Asf ? ".asf" : ".mp4";

        private string GetTargetFilepath(string targetDirectoryPath, string name, DateTime startTime, ExportFormat exportFormat)
        {
            // The start time is converted to local time before it is put into the file name.
            var fileName = this.fileSystemOperations.GetTimestampedFileName(name, startTime.ToLocalTime(), GetFileExtension(exportFormat));
            return Path.Combine(targetDirectoryPath, fileName);
        }

        /// <summary>
        /// Polls the job once, reports the progress gained since the previous poll, and returns the
        /// status. Any error or empty response becomes a Fail status with progress -1, which ends
        /// the polling loop.
        /// </summary>
        private async Task<JobStatus> ReportExternalExportProgressAsync(
            Device device,
            string jobId,
            double duration,
            int previousProgress,
            IProgressProducer<TimeSpan> relativeExportProgress,
            CancellationToken ct)
        {
            var result = await this.exportRecordingClientWrapper.GetJobProgressAsync(device, jobId, ct);
            if (result.HasError)
            {
                Log.Warn($"Request of job status resulted in error: {result.Error.Message}");
                return new JobStatus(ExternalExportStatus.Fail, -1);
            }

            var successfulResponse = result.Data;
            if (successfulResponse == null)
            {
                Log.Warn("Retrieved job status was null.");
                return new JobStatus(ExternalExportStatus.Fail, -1);
            }

            var currentProgress = successfulResponse.Progress;
            // Cancellation is checked only after a successful response, so a canceled export still
            // gets through one more status request first.
            ct.ThrowIfCancellationRequested();
            // The percentage gain is converted into clip time. For a 60,000 ms clip whose progress
            // moves from 20 to 50, it reports 60,000 × 30 / 100 = 18,000 ms, that is 18 seconds.
            relativeExportProgress.Report(TimeSpan.FromMilliseconds(duration * (currentProgress - previousProgress) / 100.0));
            return successfulResponse;
        }
    }
}
