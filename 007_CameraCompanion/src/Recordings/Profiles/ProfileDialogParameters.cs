/*
 * Immutable bundle of the inputs a recording-profile dialog needs: camera identity and
 * capabilities, the recording type, the chosen stream profile, schedule lists and whether the
 * profile is enabled. The constructor validates some arguments and stores each one in a get-only
 * property.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Schedules;
using Common;

namespace CameraCompanion.Recordings.Profiles
{
	internal class ProfileDialogParameters
	{
		public ProfileDialogParameters(SerialNumber serialNumber, Camera camera, bool hasPirSupport, IEnumerable<string> activeScheduleIds, IEnumerable<WeeklySchedule> schedules, RecordingType recordingType, StreamProfile selectedStreamProfile, IEnumerable<string> additionalActiveScheduleIds,
			bool isEnabled, bool isMultiplePortDevice)
		{
			// Only camera, additionalActiveScheduleIds and selectedStreamProfile are null-checked;
			// activeScheduleIds and schedules are stored unchecked, so consumers must allow for
			// null there.
			Parameter.RequiresNotNull(camera);
			Parameter.RequiresNotNull(additionalActiveScheduleIds);
			Parameter.RequiresNotNull(selectedStreamProfile);

			SerialNumber = serialNumber;
			Camera = camera;
			HasPirSupport = hasPirSupport;
			RecordingType = recordingType;
			SelectedStreamProfile = selectedStreamProfile;
			AdditionalActiveScheduleIds = additionalActiveScheduleIds;
			ActiveScheduleIds = activeScheduleIds;
			Schedules = schedules;
			IsEnabled = isEnabled;
			IsMultiplePortDevice = isMultiplePortDevice;
		}

		public SerialNumber SerialNumber { get; }

		public Camera Camera { get; }

		public bool HasPirSupport { get; }

		public bool IsMultiplePortDevice { get; }

		public bool IsEnabled { get; }
		
		public RecordingType RecordingType { get; }
		
		public StreamProfile SelectedStreamProfile { get; }

		/// <summary>
		/// The sequences are kept as passed, not copied, so a lazily evaluated query is run again
		/// each time a consumer enumerates it.
		/// </summary>
		public IEnumerable<string> AdditionalActiveScheduleIds { get; }
		
		public IEnumerable<string> ActiveScheduleIds { get; }
		
		public IEnumerable<WeeklySchedule> Schedules { get; }
	}
}
