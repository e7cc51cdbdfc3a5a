/*
 * Wraps one weekly schedule as a selectable list row, reading its id and name through from the
 * schedule and adding an IsActive flag that lives only in this wrapper, not on the schedule
 * itself.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    internal class SelectableScheduleViewModel : ViewModelBase
    {
        public SelectableScheduleViewModel(WeeklySchedule schedule)
        {
            schedule.RequiresNotNull();
            this.Schedule = schedule;
        }

        public string Id => this.Schedule.Id;

        public WeeklySchedule Schedule { get; }

        public bool IsActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Name => this.Schedule.Name;
    }
}
