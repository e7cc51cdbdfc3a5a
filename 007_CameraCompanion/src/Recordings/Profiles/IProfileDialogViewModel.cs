using System.Collections.Generic;
using System.Windows;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.Profiles.MotionSelection;
using CameraCompanion.Recordings.Profiles.Private;
using CameraCompanion.Recordings.Profiles.Settings;
using CameraCompanion.Recordings.Schedules;
using Common;

namespace CameraCompanion.Recordings.Profiles
{
    /// <summary>
    /// Define the properties and operations expected from a dialog to edit a profile.
    /// </summary>
    /// <see cref=" IExtendedDialogViewModelBase" />
    internal interface IProfileDialogViewModel : IExtendedDialogViewModelBase
    {
        /// <summary>
        /// Gets the dialog title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the <see cref="SerialNumber"/>.
        /// </summary>
        SerialNumber SerialNumber { get; }

        /// <summary>
        /// Gets the video settings dialog view model.
        /// </summary>
        IVideoSettingsDialogViewModel VideoSettingsDialogViewModel { get; }

        /// <summary>
        /// The message shown below the <see cref="IsSchedulesChecked"/> checkbox.
        /// </summary>
        string CheckBoxMessage { get; }

        /// <summary>
        /// Gets a flag that tells the schedules are enabled.
        /// </summary>
        bool IsSchedulesChecked { get; }

        /// <summary>
        /// Gets the schedules for which there can be recording triggers
        /// </summary>
        IEnumerable<WeeklySchedule> Schedules { get; }

        /// <summary>
        /// Gets an enumerable containing the active schedules for this profile id.
        /// </summary>
        IEnumerable<string> ActiveScheduleIds { get; }

        /// <summary>
        /// Gets the active <see cref="StreamProfile" />. Tells its configuration.
        /// </summary>
        StreamProfile StreamProfile { get; }

        /// <summary>
        /// Gets the motion selection control view model.
        /// </summary>
        IMotionSelectionControlViewModel MotionSelectionControlViewModel { get; }

        /// <summary>
        /// Gets a value showing which <see cref="RecordingType" />  is currently selected.
        /// </summary>
        RecordingType SelectedRecordingType { get; }

        /// <summary>
        /// The schedule control view model.
        /// </summary>
        IScheduleControlViewModel ScheduleControlViewModel { get; }

        /// <summary>
        /// Gets a flag that show if some schedule modifications has happened.
        /// </summary>
        bool IsSchedulesUpdated { get; }

        /// <summary>
        /// Gets the visibility of the <see cref="MotionSelectionControlViewModel" />.
        /// </summary>
        Visibility MotionSelectionVisibility { get; }

        /// <summary>
        /// Gets or sets a flag that changes when the selected stream profile has been changed.
        /// </summary>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the scheduled modifications done to the schedules.
        /// </summary>
        IEnumerable<ScheduleEdit> EditedSchedules { get; }

        /// <summary>
        /// Gets the profile selection control view model.
        /// </summary>
        IProfileSelectionControlViewModel ProfileSelectionControlViewModel { get; }
    }
}
