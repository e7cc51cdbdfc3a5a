/*
 * Supplies the details-pane view model for continuous recording. It reuses the shared recording
 * settings view model and overrides only two things: the title shown, and the rule for picking a
 * camera's entry from its recording info list.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows.Input;

using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Info;
using CameraCompanion.Recordings.Private.DetailsPane;

using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Recordings.Continuous.DetailsPane.Private
{
	/// <summary>
	/// The continuous counterpart of the motion settings in the details pane.
	/// </summary>
	[SingleInstance]
	internal class ContinuousSettingsControlViewModel : RecordingSettingsControlViewModel, IContinuousSettingsControlViewModel
	{
		/// <summary>
		/// Every dependency is passed to the base unchanged. The command factory given here is the
		/// one that opens the continuous settings dialog for a camera.
		/// </summary>
		public ContinuousSettingsControlViewModel(Func<Camera, ICommand> openContinuousSettingsDialogCommandProvider,
			ICameraSelectionService cameraSelectionService,
			ICameraService cameraService,
			IProfileDescriptionBuilder profileDescriptionBuilder,
			IConfigurationStatusService configurationStatusService,
			IRecordingInfoService recordingInfoService,
			ISelectedStorageService selectedStorageService) :
			base(openContinuousSettingsDialogCommandProvider,
				 cameraSelectionService,
				 cameraService,
				 profileDescriptionBuilder,
				 configurationStatusService,
				 recordingInfoService,
				 selectedStorageService)
		{
		}

		public override string Title
		{
			get { return Properties.Resources.ContinuousSettingsControlViewModel_Title; }
		}

		/// <summary>
		/// The first valid recording entry in continuous mode, or null when there is none.
		/// </summary>
		protected override ValidRecordingInfo TryGetRecordConfiguration(IImmutableList<IRecordingInfo> cameraRecordingInfo)
		{
			// Entries that are not ValidRecordingInfo are skipped. If several continuous entries
			// exist, only the first in list order is used.
			return cameraRecordingInfo
				.OfType<ValidRecordingInfo>()
				.FirstOrDefault(info => info.RecordingMode == RecordingMode.Continuous);
		}
	}
}
