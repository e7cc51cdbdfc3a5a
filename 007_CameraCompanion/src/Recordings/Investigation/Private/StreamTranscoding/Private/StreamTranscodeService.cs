/*
 * Fetches a span of recorded video from a camera as a Matroska stream and runs it through a filter
 * chain that transcodes the frames and collects them as JpegFrame objects. GetImagesAsync resolves
 * the device and requests the stream and the recording properties together. It then passes the
 * stream, with the recording's start time and duration, to RunFilterThreadAsync, which builds and
 * runs the chain. Failures come out as TranscodeStreamException, and a lost connection is also
 * reported against the camera.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.MediaStreaming;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Devices;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Wrappers.Vapix.ExportRecording;
using System.Threading.Tasks;
using Telvonex.Vapix;
using Telvonex.Vapix.ExportRecording;

namespace CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private
{
   class StreamTranscodeService : IStreamTranscodeService
   {
      private readonly IFilterThreadProvider filterThreadProvider;
      private readonly ICameraErrorService cameraErrorService;
      private readonly Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider;
      private readonly IExportRecordingClientWrapper exportRecordingClientWrapper;
      private readonly Func<IMediaFrameTranscodeFilter> mediaFrameTranscoderProvider;
      private readonly Func<IMediaFrameReceiver> jpegFrameReceiverProvider;
      private readonly Func<DateTime, IStartTimeOffsetFilter> startTimeOffsetFilter;
      private readonly IRecordedVideoProviderService recordedVideoProviderService;

      /// <summary>
      /// This interval is handed to ProgressReportFilter together with the progress callback.
      /// </summary>
      private static readonly TimeSpan ProgressInterval = TimeSpan.FromSeconds(.5);

      public StreamTranscodeService(
         IFilterThreadProvider filterThreadProvider,
         ICameraErrorService cameraErrorService,
         Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider,
         Func<IMediaFrameTranscodeFilter> mediaFrameTranscoderProvider,
         Func<IMediaFrameReceiver> jpegFrameReceiverProvider,
         Func<DateTime, IStartTimeOffsetFilter> startTimeOffsetFilter,
         IExportRecordingClientWrapper exportRecordingClientWrapper,
         IRecordedVideoProviderService recordedVideoProviderService)
      {
         this.filterThreadProvider = filterThreadProvider;
         this.cameraErrorService = cameraErrorService;
         this.filterChainRunnerProvider = filterChainRunnerProvider;
         this.mediaFrameTranscoderProvider = mediaFrameTranscoderProvider;
         this.jpegFrameReceiverProvider = jpegFrameReceiverProvider;
         this.startTimeOffsetFilter = startTimeOffsetFilter;
         this.exportRecordingClientWrapper = exportRecordingClientWrapper;
         this.recordedVideoProviderService = recordedVideoProviderService;
      }

      public async Task<IList<JpegFrame>> GetImagesAsync(
         Camera camera,
         string recordingId,
         string diskId,
         DateTime startTime,
         DateTime stopTime,
         IProgressProducer<double> progressProducer = null,
         CancellationToken ct = default(CancellationToken))
      {
         Parameter.RequiresNotNull(camera, nameof(camera));
         Parameter.RequiresNotNullOrWhiteSpace(recordingId, nameof(recordingId));
         // An empty or reversed time window is rejected. diskId is not checked and is passed
         // through as given.
         Parameter.Requires(startTime < stopTime, "Start time must be less than stop time");

         // The receiver is created outside the try block, so the frames it collects can be
         // returned once the chain finishes.
         var jpegFrameReceiver = jpegFrameReceiverProvider();
         try
         {
            var exportRecordingRequest = new ExportRecordingRequest(recordingId, diskId, startTime, stopTime, null);

            Device device = await recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, ct);

            // The recording request and the properties request are both started before either is
            // awaited, so they run concurrently.
            using (var matroskaStreamTask = exportRecordingClientWrapper.GetRecordingAsync(device, exportRecordingRequest, ct))
            {
               Task<ExportCgiResult<ExportRecordingProperties>> recordingPropertiesTask =
                  exportRecordingClientWrapper.GetRecordingPropertiesAsync(device, exportRecordingRequest, ct);

               // If either task faults, awaiting here throws, and the catch blocks below wrap the
               // exception.
               await Task.WhenAll(matroskaStreamTask, recordingPropertiesTask);

               ExportCgiResult<ExportRecordingProperties> recordingPropertiesResult = await recordingPropertiesTask;
               // A reply flagged with an error, or with no data, counts as a failure even when the
               // stream itself arrived.
               if (recordingPropertiesResult.HasError || recordingPropertiesResult.Data == null)
               {
                  throw new TranscodeStreamException("Failed to decode stream. Could not retrieve recording properties.");
               }

               var recordingProperties = recordingPropertiesResult.Data;

               Stream matroskaStream = await matroskaStreamTask;

               // Duration and start come from the recording properties, not from the requested
               // times. For example, properties from 10:00:00 to 10:01:00 give a 60 s duration for
               // the progress fractions.
               await RunFilterThreadAsync(
                  matroskaStream,
                  recordingProperties.StopTime - recordingProperties.StartTime,
                  recordingProperties.StartTime,
                  jpegFrameReceiver,
                  progressProducer,
                  ct);

               // This is logged only after the filter chain has finished without throwing.
               Log.Debug(
                  $"Running matroska filter chain: camera: {camera}, " +
                  $"video source provider: {device}, recordingId: {recordingId}");
            }
         }
         catch (NoContactException ex)
         {
            // Only a lost connection is reported to the camera error service; the other failures
            // are only wrapped.
            cameraErrorService.ReportError(camera, ex);
            throw new TranscodeStreamException("Failed to decode stream", ex);
         }
         catch (MediaException ex)
         {
            throw new TranscodeStreamException("Failed to decode stream", ex);
         }
         catch (Exception ex) when (ex.IsNotFatal())
         {
            // Exceptions for which IsNotFatal returns false skip this filter and propagate
            // unwrapped.
            throw new TranscodeStreamException("Failed to decode stream", ex);
         }

         // The list is reached only on success and holds every frame the receiver collected.
         return jpegFrameReceiver.Frames;
      }

      private async Task RunFilterThreadAsync(
         Stream matroskaStream,
         TimeSpan duration,
         DateTime startTime,
         IWriteFilter<MediaFrame> jpegFrameReceiver,
         IProgressProducer<double> progressProducer,
         CancellationToken cancellationToken)
      {
         // The callback adds each reported time to a running total, then reports that total as a
         // fraction of the duration. For example, with a 60 s duration, reports summing to 15 s
         // produce 0.25.
         var totalReportedTime = TimeSpan.Zero;
         var progress = new Telvonex.Core.Threading.Progress<TimeSpan>(relativeTime =>
         {
            totalReportedTime += relativeTime;
            // The progress producer is optional, so with none given the total is still summed but
            // nothing is reported.
            progressProducer?.Report(totalReportedTime.Ticks / (double)duration.Ticks);
         });

         // The chain is wired from its end backwards, so each filter's Output exists before
         // anything writes to it: receiver, offset filter, transcoder, then the progress filter at
         // the head.
         var startTimeOffset = startTimeOffsetFilter(startTime);
         startTimeOffset.Output = jpegFrameReceiver;

         var frameTranscoder = mediaFrameTranscoderProvider();
         frameTranscoder.Output = startTimeOffset;

         // The progress filter sits first, so it sees frames before they are transcoded.
         var progressReportFilter = new ProgressReportFilter(ProgressInterval, progress) { Output = frameTranscoder };

         // The stream and the head filter are bound into one filter thread.
         IFilterThread filterThread = filterThreadProvider.CreateRecordingFilterThread(matroskaStream, progressReportFilter, true);
         // A fresh runner is made for this thread, and the cancellation token is passed through to
         // its execution.
         await filterChainRunnerProvider(filterThread).ExecuteAsync(cancellationToken);
      }
   }
}
