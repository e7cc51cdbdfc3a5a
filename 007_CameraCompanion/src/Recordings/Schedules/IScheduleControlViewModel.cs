using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.Recordings.Schedules.Private;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// Holds the user's schedule edits in ScheduleEdits until they are saved to the device;
    /// IsSchedulesUpdated reports whether any edit or add has happened, and IsSchedulesChecked
    /// controls whether edits are sent.
    /// </summary>
    internal interface IScheduleControlViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the command to add a new schedule.
        /// </summary>
        ICommand AddNewScheduleCommand { get; }

        /// <summary>
        /// Gets the command to delete the selected schedule.
        /// </summary>
        ICommand DeleteScheduleCommand { get; }

        /// <summary>
        /// Gets the command to edit an existing schedule.
        /// </summary>
        ICommand EditScheduleCommand { get; }

        /// <summary>
        /// Gets a value indicating whether schedule edit should be sent.
        /// </summary>
        bool IsSchedulesChecked { get; set; }

        /// <summary>
        /// Gets a value indicating whether schedules have been updated (edited or added) by the user.
        /// </summary>
        bool IsSchedulesUpdated { get; }

        /// <summary>
        /// Gets the available schedules.
        /// </summary>
        ObservableCollection<SelectableScheduleViewModel> Schedules { get; }

        /// <summary>
        /// Gets the schedules edited by the user so they can be saved on the device.
        /// </summary>
        IList<ScheduleEdit> ScheduleEdits { get; }

        /// <summary>
        /// Gets or sets the selected schedule.
        /// </summary>
        SelectableScheduleViewModel SelectedSchedule { get; set; }
    }
}
