/*
 * Read-only view model over a single recording. Its identifier, disk, times, category, status and
 * lock flag are copied once in the constructor, which rejects a null recording. The setters are
 * private and never reassigned, so later changes to the source recording are not reflected here.
 */
using System;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.Vapix.Recordings;

namespace CameraCompanion.Recordings.Private
{
	internal class RecordingViewModel : ViewModelBase
	{
		public RecordingViewModel(Recording recording)
		{
			Parameter.RequiresNotNull(recording, nameof(recording));

			RecordingId = recording.RecordingId;
			DiskId = recording.DiskId;
			StartTime = recording.StartTime;
			StopTime = recording.StopTime;
			RecordingCategory = recording.RecordingCategory;
			Status = recording.Status;
			Locked = recording.Locked;
		}

		public string RecordingId { get; private set; }

		public string DiskId { get; private set; }

		/// <summary>
		/// Start and stop times stay nullable as in the source recording, so a recording may lack
		/// either one.
		/// </summary>
		public DateTime? StartTime { get; private set; }

		public DateTime? StopTime { get; private set; }

		public RecordingCategory RecordingCategory { get; private set; }

		public RecordingStatus Status { get; private set; }

		public bool Locked { get; private set; }
	}
}
