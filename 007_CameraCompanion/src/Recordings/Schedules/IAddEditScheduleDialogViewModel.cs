using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.Schedules.Private;
using NodaTime;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// Dialog state for adding or editing a weekly schedule; times are held as strings, and the
    /// entire-day and specify-time options are two separate flags.
    /// </summary>
    internal interface IAddEditScheduleDialogViewModel : IExtendedDialogViewModelBase
    {
        /// <summary>
        /// Gets a list of weekday view models.
        /// </summary>
        ObservableCollection<WeekdayViewModel> Weekdays { get; }

        /// <summary>
        /// Gets the title of the dialog.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets or sets the name of the schedule to create.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the start time of the schedule.
        /// </summary>
        string StartTimeString { get; set; }

        /// <summary>
        /// Gets or sets the end time of the schedule.
        /// </summary>
        string EndTimeString { get; set; }

        /// <summary>
        /// Gets the new schedule.
        /// </summary>
        WeeklySchedule NewSchedule { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the entire day is selected.
        /// </summary>
        bool IsEntireDayChecked { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether should specify time.
        /// </summary>
        bool IsSpecifyTimeChecked { get; set; }
    }
}
