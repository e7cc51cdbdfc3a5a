/*
 * Carries what the video control provider needs to build one playback control: the status sink,
 * camera, clip and thumbnail flag. The constructor rejects null for the three reference arguments.
 * The private setters are never reassigned, so the values stay fixed after construction.
 */
using Telvonex.Core.Contracts;

using CameraCompanion.Cameras;
using CameraCompanion.Media.Status;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Private
{
	internal class PlaybackVideoParameters
	{
		public PlaybackVideoParameters(
			IPlaybackStatusControlViewModel statusControlViewModel,
			Camera camera,
			RecordingClip recordingClip,
			bool isThumbnail)
		{
			Parameter.RequiresNotNull(statusControlViewModel, nameof(statusControlViewModel));
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(recordingClip, nameof(recordingClip));

			StatusControlViewModel = statusControlViewModel;
			Camera = camera;
			RecordingClip = recordingClip;
			IsThumbnail = isThumbnail;
		}

		public IPlaybackStatusControlViewModel StatusControlViewModel { get; private set; }

		public Camera Camera { get; private set; }

		public RecordingClip RecordingClip { get; private set; }

		public bool IsThumbnail { get; private set; }
	}
}
