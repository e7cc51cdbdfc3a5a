namespace CameraCompanion.Media.Streaming
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Immutable;

	using Telvonex.Core.Logging;
	using Telvonex.MediaStreaming;

	using CameraCompanion.Cameras;
	using CameraCompanion.Recordings.Scrubbing;

	/// <summary>
	/// Keeps the frames from the latest sync point onward, so the handler always gets a decodable
	/// run of frames for a snapshot.
	/// </summary>
	internal sealed class SnapshotWriteFilter :  IWriteFilter<MediaFrame>
	{
		private readonly CameraId cameraId;
		private readonly Action<CameraId, MediaFrameInfo> handleResult;

		private readonly IList<MediaFrame> mediaFrames = new List<MediaFrame>();
		private byte[] mediaTypeData;

		public SnapshotWriteFilter(CameraId cameraId, Action<CameraId, MediaFrameInfo> handleResult)
		{
			this.cameraId = cameraId;
			this.handleResult = handleResult;
		}

		public void Start()
		{
			Log.Debug("Start snapshot write filter");
		}


		public FilterInfo GetFilterInfo()
		{
			return new FilterInfo("SnapshotWriteFilter", GetHashCode());
		}

		public void Stop()
		{
			Log.Debug("Stop snapshot write filter");
		}

		public void Write(MediaFrame mediaItem)
		{
			Log.Trace(FormattableString.Invariant($"Write {mediaItem}"));

			if (mediaItem.MajorFormat == MajorFormat.MediaTypes)
			{
				// The latest media type frame replaces earlier type data and travels with later
				// video frames.
				mediaTypeData = mediaItem.GetData();
			}
			else if (mediaItem.MajorFormat == MajorFormat.Video)
			{
				if (mediaItem.IsSyncPoint)
				{
					// A sync point starts a new independent run, so frames that came before it are
					// no longer needed.
					mediaFrames.Clear();
				}

				mediaFrames.Add(mediaItem);

				// Called after every video frame with a snapshot of the list; mediaTypeData is
				// still null if no media type frame has arrived.
				handleResult(cameraId, new MediaFrameInfo(mediaFrames.ToImmutableArray(), mediaTypeData == null ? ImmutableArray<byte>.Empty : mediaTypeData.ToImmutableArray()));
			}
		}
	}
}
