/*
 * Reports the outcome of a recording profile configuration as a telemetry event, tagged with an
 * anonymized camera id, the result and the recording mode.
 */
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.ActionRules;
using Common.Telemetry;
using CameraCompanion.Telemetry;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings.ProfileDialog
{
	internal static class TelemetryHelper
	{
		public static void SendProfileConfigurationResult(Camera camera,  RecordingType recordingType, bool result, string error = null, Exception exception = null)
		{
			// Recording types are collapsed to a mode first, so this path only ever sends
			// Continuous, Motion or Unknown.
			SendProfileConfigurationResult(camera, Convert(recordingType), result, error, exception);
		}

		internal static void SendProfileConfigurationResult(Camera camera, RecordingMode recordingMode, bool result, string error = null, Exception exception = null)
		{
			var trackData = TrackData.Create()
				.AnonymizeAndAddCameraId(camera)
				.Add("ConfigurationResult", result)
				.Add("RecordingMode", recordingMode.ToString());
			// Error text and exception details are optional and are added only when given.
			if (error != null)
				trackData.AddErrorMessage(error);
			if (exception != null)
			{
				trackData.AddExceptionMessage(exception.Message)
					.AddExceptionStackTrace(exception.StackTrace);
			}

			Track.Event(TelemetryCategory.General, TelemetryLabel.ProfileConfigurationResult, trackData);
		}

		private static RecordingMode Convert(RecordingType recordingType)
		{
			switch (recordingType)
			{
				case RecordingType.Continuous:
					return RecordingMode.Continuous;
				case RecordingType.Vmd:
				case RecordingType.PirMotion:
				case RecordingType.CustomTrigger:
					// Every motion-style trigger, custom ones included, is reported as Motion.
					return RecordingMode.Motion;
				case RecordingType.Unknown:
				default:
					return RecordingMode.Unknown;
			}
		}
	}
}
