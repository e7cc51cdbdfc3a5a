namespace CameraCompanion.Media.Streaming
{
	using System;

	using Telvonex.Core.Contracts;

	using CameraCompanion.Devices;

	/// <summary>
	/// An arguments class for describing the configuration for a <see cref="PlaybackStreamingSession"/>
	/// </summary>
	public class PlaybackConfiguration
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PlaybackConfiguration"/> class.
		/// </summary>
		/// <param name="recordingIdentifier">The identifier of the recording this <see cref="PlaybackStreamingSession"/> should attempt its playback.</param>
		/// <param name="device">The device.</param>
		/// <param name="diskId">The disk ID</param>
		/// <param name="recordingStartTime">The recording start time.</param>
		/// <param name="duration">The duration of the recording.</param>
		/// <param name="initialPosition">The initial position where the playback should start.</param>
		public PlaybackConfiguration(string recordingIdentifier, Device device, string diskId, DateTime recordingStartTime, TimeSpan duration, TimeSpan initialPosition)
		{
			// Only the identifier is checked; device, diskId and the times are stored as given.
			Parameter.RequiresNotNull(recordingIdentifier, nameof(recordingIdentifier));

			this.RecordingIdentifier = recordingIdentifier;
			this.Device = device;
			this.DiskId = diskId;
			this.RecordingStartTime = recordingStartTime;
			this.Duration = duration;
			// Nothing here checks that InitialPosition falls within Duration; for example, a
			// duration of 10 minutes with a position of 12 minutes is accepted.
			this.InitialPosition = initialPosition;
		}

		/// <summary>
		/// Gets the identifier of the recording this <see cref="PlaybackStreamingSession"/> should attempt its playback.
		/// </summary>
		public string RecordingIdentifier { get; }

		/// <summary>
		/// Gets the camera that contains the recording.
		/// </summary>
		public Device Device { get; }

		/// <summary>
		/// Gets the recording start time of the recording that should be played back.
		/// </summary>
		public DateTime RecordingStartTime { get; }

		/// <summary>
		/// Gets the duration of the recording.
		/// </summary>
		public TimeSpan Duration { get; }

		/// <summary>
		/// Gets the initial position where the playback should start within the recording.
		/// </summary>
		public TimeSpan InitialPosition { get; }

		/// <summary>
		/// Gets the disk id of the storage device where the recording resides
		/// </summary>
		public string DiskId { get; }
	}
}
