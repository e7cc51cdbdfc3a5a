/*
 * Runs the export of one camera's recording from a Matroska stream to a target file. It resolves a
 * display name for the camera and gets a format-specific file writer from the factory. A progress
 * filter is placed in front of that writer, a recording filter thread is built on the stream, and
 * the chain is executed until it finishes or is cancelled.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Loading;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming;
using CameraCompanion.Devices.Name;
using CameraCompanion.Media.Streaming;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class FilterThreadSessionHelper : IFilterThreadSessionHelper
    {
        /// <summary>
        /// Progress reports are produced at most once per this interval rather than on every frame.
        /// </summary>
        private static readonly TimeSpan ExportProgressInterval = TimeSpan.FromSeconds(10);

        private readonly IFileWriterFactory fileWriterFactory;
        private readonly Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider;
        private readonly IFilterThreadProvider filterThreadProvider;
        private readonly INameService nameService;

        public FilterThreadSessionHelper(
            IFileWriterFactory fileWriterFactory,
            Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider,
            IFilterThreadProvider filterThreadProvider,
            INameService nameService)
        {
            this.fileWriterFactory = fileWriterFactory;
            this.filterChainRunnerProvider = filterChainRunnerProvider;
            this.filterThreadProvider = filterThreadProvider;
            this.nameService = nameService;
        }

        public async Task RunFilterChainAsync(
            Cameras.Camera camera,
            Stream matroskaStream,
            FileAttributes fileAttributes,
            string targetFilePath,
            string digitalSignature,
            ExportFormat exportFormat,
            IProgressProducer<TimeSpan> relativeExportProgress,
            CancellationToken ct)
        {
            Log.Info(
                "Starting filter thread for camera: {0}, startTime: {1}, stopTime: {2}, target file: {3}",
                camera,
                fileAttributes.StartTimeUtc,
                fileAttributes.StopTimeUtc,
                targetFilePath);

            string name;
            // Falls back to the camera serial number when the name service has no name for the
            // camera ID.
            string cameraName = nameService.TryGetName(camera.Id, out name) ? name : (string)camera.SerialNumber;

            IWriteFilter<MediaFrame> fileWriter = fileWriterFactory.GetFileWriter(
                new FileWriterParameters(targetFilePath, digitalSignature, camera, cameraName, exportFormat, fileAttributes));
            // The progress filter is the head of the chain and forwards frames to the writer, so
            // progress is reported before each frame is written.
            ProgressReportFilter progressReportFilter = new ProgressReportFilter(ExportProgressInterval, relativeExportProgress)
            {
                Output = fileWriter
            };
            // The stream, the progress filter and a false flag are passed to the recording filter
            // thread factory.
            var filterThread = filterThreadProvider.CreateRecordingFilterThread(matroskaStream, progressReportFilter, false);
            // The token is handed to the chain runner. Completion, cancellation and failure all
            // surface through this awaited task.
            await filterChainRunnerProvider(filterThread).ExecuteAsync(ct);
        }
    }
}
