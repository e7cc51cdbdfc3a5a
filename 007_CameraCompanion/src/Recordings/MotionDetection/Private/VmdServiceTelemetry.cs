/*
 * Extension methods that add VMD install details to one TrackData and send it as a single exported
 * VMD operation event. The append methods return the result of the underlying calls so they can be
 * chained. VmdService appends device information first, then the install response, then the
 * configuration result, and calls SendTelemetry once from its finally block.
 */
using NorraRia.Vmd;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration;
using CameraCompanion.Telemetry;
using Common;
using Common.Telemetry;

namespace CameraCompanion.Recordings.MotionDetection.Private
{
	internal static class VmdServiceTelemetry
	{
		/// <summary>
		/// nameof makes each telemetry key the same text as its constant's name, for example the
		/// key "Version".
		/// </summary>
		private const string ApplicationId = nameof(ApplicationId);
		private const string Version = nameof(Version);
		private const string DeployOperation = nameof(DeployOperation);
		private const string StartOperation = nameof(StartOperation);
		private const string DeployError = nameof(DeployError);
		private const string StartError = nameof(StartError);

		private const string ConfigurationResult = nameof(ConfigurationResult);

		public static TrackData AppendVmdServiceResponse(this TrackData trackData, InstallVmdApplicationResponseDto responseDto)
		{
			// The null-coalesced "None" means both error keys are always present, even when the
			// service reported no error.
			return trackData
				.Add(ApplicationId, responseDto.ApplicationId)
				.Add(Version, responseDto.Version)
				.Add(DeployOperation, responseDto.DeployOperation.ToString())
				.Add(DeployError, responseDto.DeployError ?? "None")
				.Add(StartOperation, responseDto.StartOperation.ToString())
				.Add(StartError, responseDto.StartError ?? "None");
		}

		public static TrackData AppendDeviceInformation(this TrackData trackData, SerialNumber serialNumber, string modelName)
		{
			// The serial number is anonymised by the helper before being recorded. The model name
			// may be null when the device lookup failed.
			return trackData
				.AddCameraModelName(modelName)
				.AnonymizeAndAddSerialNumber(serialNumber);
		}

		public static TrackData AppendVmdConfigurationResult(this TrackData trackData, VmdConfigureResult vmdConfigureResult)
		{
			return trackData.Add(ConfigurationResult, vmdConfigureResult.ToString());
		}

		public static void SendTelemetry(this TrackData trackData)
		{
			Track.Event(TelemetryCategory.Exported, TelemetryLabel.VmdOperation, trackData);
		}
	}
}
