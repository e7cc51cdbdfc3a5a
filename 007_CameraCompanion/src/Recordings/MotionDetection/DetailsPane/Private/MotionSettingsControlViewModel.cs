/*
 * A details-pane view model for motion-triggered recording settings. It adds nothing to
 * construction: every dependency, including the dialog command provider, goes straight to the
 * shared recording settings base class. It supplies only a title and the rule for choosing which
 * of the selected camera's recording configurations to show.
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

namespace CameraCompanion.Recordings.MotionDetection.DetailsPane.Private
{
	[SingleInstance]
	internal class MotionSettingsControlViewModel : RecordingSettingsControlViewModel, IMotionSettingsControlViewModel
	{
		public MotionSettingsControlViewModel(Func<Camera, ICommand> openMotionSettingsDialogCommandProvider,
			ICameraSelectionService cameraSelectionService,
			ICameraService cameraService,
			IProfileDescriptionBuilder profileDescriptionBuilder,
			IConfigurationStatusService configurationStatusService,
			IRecordingInfoService recordingInfoService,
			ISelectedStorageService selectedStorageService) :
			base(openMotionSettingsDialogCommandProvider,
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
			get { return Properties.Resources.MotionSettingsControlViewModel_Title; }
		}

		/// <summary>
		/// Entries that are not ValidRecordingInfo are dropped by the type filter, and the first
		/// valid entry whose mode is Motion wins. An empty list, or a list with no valid motion
		/// entry, gives null.
		/// </summary>
		protected override ValidRecordingInfo TryGetRecordConfiguration(IImmutableList<IRecordingInfo> cameraRecordingInfo)
		{
			return cameraRecordingInfo
				.OfType<ValidRecordingInfo>()
				.FirstOrDefault(info => info.RecordingMode == RecordingMode.Motion);
		}
	}
}
