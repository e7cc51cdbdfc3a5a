/*
 * Produces one decoded still frame of a camera's recording at a given time. TryGetBitmapAsync
 * exports a 1 ms slice of the recording as a Matroska stream and runs it through a filter chain on
 * its own filter thread. The chain goes source reader, buffering reader, Matroska reader,
 * FramePreRoller, then SnapshotWriteFilter, which hands the collected frames and media type data
 * back through AddMediaFrames. After the chain finishes, the frames stored for the camera are
 * looked up, their video media type is resolved, and they are decoded into a Bitmap. Export or
 * decode failures are logged and yield null.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Containers.Matroska;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Media.Streaming;
using CameraCompanion.Wrappers.Vapix.ExportRecording;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Recordings.Private.FrameDecoding;

namespace CameraCompanion.Recordings.Scrubbing.Private
{
	/// <summary>
	/// Service handling the video scrubbing experience.
	/// </summary>
	internal sealed class ScrubbingService : IScrubbingService
	{
		/// <summary>
		/// Minimum buffer length of 65,536 bytes for the BufferingDataSpanReader in front of the
		/// Matroska reader.
		/// </summary>
		private const uint MinimumReadBufferLength = 0x10000;
		private readonly IExportRecordingClientWrapper exportRecordingClientWrapper;
		private readonly IRecordedVideoProviderService recordedVideoProviderService;
		private readonly Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider;
		private readonly IFrameToBitmapDecoder frameToBitmapDecoder;
		private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
		/// <summary>
		/// Filled from the filter chain's callback and read by TryGetBitmapAsync. It holds one
		/// entry per camera, so a later export for the same camera overwrites the earlier one.
		/// </summary>
		private readonly IDictionary<CameraId, MediaFrameInfo> mediaFramesPerCamera = new ConcurrentDictionary<CameraId, MediaFrameInfo>();

		public ScrubbingService(IExportRecordingClientWrapper exportRecordingClientWrapper, IRecordedVideoProviderService recordedVideoProviderService,
			Func<IFilterThread, IFilterChainRunner> filterChainRunnerProvider, IFrameToBitmapDecoder frameToBitmapDecoder, ITelvonexMediaTypeService telvonexMediaTypeService)
		{
			this.exportRecordingClientWrapper = exportRecordingClientWrapper;
			this.recordedVideoProviderService = recordedVideoProviderService;
			this.filterChainRunnerProvider = filterChainRunnerProvider;
			this.frameToBitmapDecoder = frameToBitmapDecoder;
			this.telvonexMediaTypeService = telvonexMediaTypeService;
		}

		/// <inheritdoc />
		public async Task<System.Drawing.Bitmap> TryGetBitmapAsync(Camera camera, string recordingId, string diskId, DateTime timestamp, CancellationToken ct)
		{
			camera.RequiresNotNull(nameof(camera));
			recordingId.RequiresNotNullOrWhiteSpace(nameof(recordingId));
			diskId.RequiresNotNullOrWhiteSpace(nameof(diskId));

			// The end is one millisecond after the start, so the export asks for just the instant
			// being previewed.
			var request = new ExportRecordingRequest(recordingId, diskId, timestamp, timestamp.AddMilliseconds(1));
			var device = await recordedVideoProviderService.GetDeviceAsync(camera.SerialNumber, ct);
			MediaFrameInfo mediaFrameInfo;
			TelvonexMediaType videoMediaType;
			try
			{
				using (var matroskaStream = await exportRecordingClientWrapper.GetRecordingAsync(device, request, ct))
				{
					await RunFilterChainAsync(camera, matroskaStream, timestamp, ct);
				}
			}
			catch (MediaException e)
			{
				Log.Warn($"Could not decode stream for {camera}.", exception: e);
				return null;
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Could not decode stream for {camera}.", exception: e);
				return null;
			}
			// Nothing stored for this camera means the chain ran without the writer reporting any
			// frames.
			if (!mediaFramesPerCamera.TryGetValue(camera.Id, out mediaFrameInfo))
			{
				Log.Info($"No media frames exported for {camera.Id}.");
				return null;
			}
			if (TryGetVideoMediaType(mediaFrameInfo, out videoMediaType))
			{
				var bitmap = frameToBitmapDecoder.TryDecode(mediaFrameInfo.MediaFrames, videoMediaType);
				// The entry is removed only after a successful media type lookup. When no video
				// type is found, the frames stay until the next export for that camera replaces
				// them.
				mediaFramesPerCamera.Remove(camera.Id);
				return bitmap;
			}
			return null;
		}

		private async Task RunFilterChainAsync(Camera camera, Stream matroskaStream, DateTime startTime, CancellationToken ct)
		{
			var sourceReader = new SourceReader(matroskaStream.Read);
			var sourceReadFilter = new SourceReadFilter(sourceReader, matroskaStream.Dispose);

			var matroskaReadFilter = new MatroskaStreamReader
			{
				Input = new BufferingDataSpanReader(MinimumReadBufferLength) { Input = sourceReadFilter }
			};

			var snapshotWriteFilter = new SnapshotWriteFilter(camera.Id, AddMediaFrames);

			var preRollFilter = new FramePreRoller(startTime)
			{
				Output = snapshotWriteFilter
			};

			var mediaFrameFilterThread = new MediaFrameFilterThread(ThreadPriority.AboveNormal)
			{
				ThreadName = "SnapshotFilterThread",
				Source = sourceReadFilter,
				Input = matroskaReadFilter,
				Output = preRollFilter
			};

			var filterChainRunner = filterChainRunnerProvider(mediaFrameFilterThread);

			// Awaited so the whole chain has run before TryGetBitmapAsync looks for the stored
			// frames.
			await filterChainRunner.ExecuteAsync(ct);
		}

		private void AddMediaFrames(CameraId cameraId, MediaFrameInfo mediaFrameInfo)
		{
			mediaFramesPerCamera[cameraId] = mediaFrameInfo;
		}

		private bool TryGetVideoMediaType(MediaFrameInfo mediaFrameInfo, out TelvonexMediaType videoMediaType)
		{
			videoMediaType = null;
			try
			{
				// Only MediaException is caught here. A null video type and that exception both
				// give false, and other exceptions reach the caller.
				var mediaTypes = telvonexMediaTypeService.GetMediaTypes(mediaFrameInfo.MediaTypeData);
				videoMediaType = telvonexMediaTypeService.TryGetVideoType(mediaTypes);
				if (videoMediaType == null)
				{
					return false;
				}
				return true;
			}
			catch(MediaException e)
			{
				Log.Warn($"Error when getting video media type.", exception: e);
				return false;
			}
		}
	}
}
