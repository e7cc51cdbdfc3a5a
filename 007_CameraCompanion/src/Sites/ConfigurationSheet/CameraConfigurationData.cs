/*
 * Holds one camera's gathered state, read by the camera sheet builder to fill its part of the
 * configuration sheet. The constructor stores every argument unchanged in get-only properties, so
 * an instance does not change after it is built. Only the camera and its general data are checked
 * for null. The record settings, storage data, snapshot stream and provider strings are stored as
 * given and may be null.
 */
using System.IO;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Sites.ConfigurationSheet
{
	internal class CameraConfigurationData
	{
		/// <summary>
		/// Throws through Parameter.RequiresNotNull when camera or generalData is null. Name is not
		/// checked, so a caller that needs text must handle a null name.
		/// </summary>
		public CameraConfigurationData(Camera camera, string name, CameraGeneralData generalData, CameraRecordConfiguration continuousConfiguration, CameraRecordConfiguration motionConfiguration, ConnectionStatus connectionStatus, CameraStorageData cameraStorageData, int numberOfSdCardSlotsOnDevice, Stream snapshotStream, string videoSourceProvider, string recordedVideoProvider)
		{
			Parameter.RequiresNotNull(camera, nameof(camera));
			Parameter.RequiresNotNull(generalData, nameof(generalData));
			
			Camera = camera;
			Name = name;
			GeneralData = generalData;
			ContinuousConfiguration = continuousConfiguration;
			MotionConfiguration = motionConfiguration;
			ConnectionStatus = connectionStatus;
			CameraStorageData = cameraStorageData;
			NumberOfSdCardSlotsOnDevice = numberOfSdCardSlotsOnDevice;
			SnapshotStream = snapshotStream;
			VideoSourceProvider = videoSourceProvider;
			RecordedVideoProvider = recordedVideoProvider;
		}

		public Camera Camera { get; }
		public string Name { get; }
		/// <summary>
		/// Stored exactly as passed, with no range check, so zero or a negative count reaches the
		/// sheet builder unchanged.
		/// </summary>
		public int NumberOfSdCardSlotsOnDevice { get; }
		// General information
		public CameraGeneralData GeneralData { get; }

		// Configuration
		public CameraRecordConfiguration ContinuousConfiguration { get; }
		public CameraRecordConfiguration MotionConfiguration { get; }

		// Connection status
		public ConnectionStatus ConnectionStatus { get; }

		// SD card and storage information
		public CameraStorageData CameraStorageData { get; }

		// Snapshot
		public Stream SnapshotStream { get; }
		public string VideoSourceProvider { get; }
		public string RecordedVideoProvider { get; }
	}
}
