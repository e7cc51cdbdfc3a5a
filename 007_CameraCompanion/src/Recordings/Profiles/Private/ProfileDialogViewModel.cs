/*
 * Combines three child view models for schedules, stream profile choice and motion selection, and
 * exposes their state to the caller once the dialog closes. Each child is built through an
 * injected factory delegate from one parameters object. Whether the recording type is motion or
 * custom decides the help topic, title, checkbox text, motion panel visibility and the reported
 * recording type. OK is refused when schedules are switched on but none of them is active.
 */
namespace CameraCompanion.Recordings.Profiles.Private
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Resources;
	using System.Windows;
	using Telvonex.Core.Contracts;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.Telemetry;
	using global::Common;
	using global::Common.Help;
	using global::Common.Telemetering;
	using Devices;
	using Media.StreamProfiles;
	using Profiles.Settings;
	using Recordings.ActionRules;
	using Recordings.Profiles.MotionSelection;
	using Recordings.Schedules;
	using UI;

	internal class ProfileDialogViewModel : HelpEnabledDialogViewModelBase, IProfileDialogViewModel
	{
		private readonly IViewService viewService;
		/// <summary>
		/// Set once in the constructor; motion and custom recording types both count as a motion
		/// profile setting.
		/// </summary>
		private readonly bool isMotionProfileSetting;

		public ProfileDialogViewModel(ProfileDialogParameters parameters, IViewService viewService, IHelpService helpService, IDeviceFactory deviceFactory,
		                              Func<ScheduleControlParameters, IScheduleControlViewModel> scheduleControlViewModelProvider,
		                              Func<ProfileSelectionControlParameters, IProfileSelectionControlViewModel> selectProvider,
		                              Func<MotionSelectionControlViewModelParameters, IMotionSelectionControlViewModel> provider)
			: base(parameters.RecordingType.IsMotionOrCustomType() ? HelpId.SelectMotionStreamQuality : HelpId.SelectRecordingStreamQuality, helpService)
		{
			Parameter.RequiresNotNull(parameters);

			this.viewService = viewService;
			SerialNumber = parameters.SerialNumber;
			IsEnabled = parameters.IsEnabled;
			this.isMotionProfileSetting = parameters.RecordingType.IsMotionOrCustomType();
			// The schedule control gets a device created from the serial number, plus both the
			// active and the additional active schedule ids.
			this.ScheduleControlViewModel = scheduleControlViewModelProvider(new ScheduleControlParameters(parameters.Schedules, parameters.ActiveScheduleIds, deviceFactory.Create(parameters.SerialNumber), parameters.AdditionalActiveScheduleIds));
			this.ProfileSelectionControlViewModel =
				selectProvider(new ProfileSelectionControlParameters(parameters.Camera, parameters.SelectedStreamProfile, parameters.IsMultiplePortDevice));
			this.MotionSelectionControlViewModel = provider(new MotionSelectionControlViewModelParameters(parameters.HasPirSupport, parameters.RecordingType));
		}

		public string Title => isMotionProfileSetting ? Properties.Resources.MotionProfileDialog_Title : Properties.Resources.ContinuousProfileDialog_Title;
		public IProfileSelectionControlViewModel ProfileSelectionControlViewModel { get; }
		public IMotionSelectionControlViewModel MotionSelectionControlViewModel { get; }
		/// <summary>
		/// Reads through to the selection control, so it reflects the high or low choice and any
		/// profile replaced through the video settings dialog.
		/// </summary>
		public StreamProfile StreamProfile => this.ProfileSelectionControlViewModel.SelectedStreamProfile.Profile;
		public string CheckBoxMessage => isMotionProfileSetting ? Properties.Resources.MotionProfileDialog_CheckBoxMessage : Properties.Resources.ContinuousProfileDialog_CheckBoxMessage;

		public bool IsEnabled
		{
			get => this.Get<bool>();
			set => this.Set(value);
		}

		public IScheduleControlViewModel ScheduleControlViewModel
		{
			get => this.Get<IScheduleControlViewModel>();

			private set => this.Set(value);
		}

		public SerialNumber SerialNumber { get; }

		public bool IsSchedulesChecked => this.ScheduleControlViewModel.IsSchedulesChecked;
		public IEnumerable<ScheduleEdit> EditedSchedules => this.ScheduleControlViewModel.ScheduleEdits;
		public IVideoSettingsDialogViewModel VideoSettingsDialogViewModel => this.ProfileSelectionControlViewModel.VideoSettingsDialogViewModel;

		/// <summary>
		/// Recomputed from the schedule control on every read rather than cached.
		/// </summary>
		public IEnumerable<WeeklySchedule> Schedules => this.ScheduleControlViewModel.Schedules.Select(scheduleViewModel => scheduleViewModel.Schedule);
		/// <summary>
		/// Keeps only schedules whose IsActive is true; for example, three schedules with one
		/// active yield a single id.
		/// </summary>
		public IEnumerable<string> ActiveScheduleIds => this.ScheduleControlViewModel.Schedules.Where(scheduleViewModel => scheduleViewModel.IsActive).Select(scheduleViewModel => scheduleViewModel.Id);
		public bool IsSchedulesUpdated => this.ScheduleControlViewModel.IsSchedulesUpdated;

		public RecordingType SelectedRecordingType
		{
			get
			{
				// A continuous dialog always reports Continuous; a motion dialog uses whatever the
				// motion selection control returns.
				return this.isMotionProfileSetting ? this.MotionSelectionControlViewModel.GetSelectedRecordingType() : RecordingType.Continuous;
			}
		}

		/// <summary>
		/// The motion selection panel is shown only for motion or custom recording types.
		/// </summary>
		public Visibility MotionSelectionVisibility => this.isMotionProfileSetting ? Visibility.Visible : Visibility.Collapsed;

		protected override bool OnOk()
		{
			// If schedules are checked but none is active, including when the list is empty, a
			// warning is shown with telemetry and false is returned. With schedules unchecked, any
			// combination of active flags passes.
			if (this.ScheduleControlViewModel.IsSchedulesChecked && this.ScheduleControlViewModel.Schedules.Any(schedule => schedule.IsActive) == false)
			{
				this.viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.Schedule_SelectScheduleWarning, Title, MessageBoxButton.OK, MessageBoxImage.Warning,
				                                                    TelemetryResources.SelectScheduleWarning);
				return false;
			}

			return true;
		}
	}
}
