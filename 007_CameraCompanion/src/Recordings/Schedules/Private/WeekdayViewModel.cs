/*
 * Holds one weekday option: a day and a display name set once in the constructor, which rejects a
 * null name, plus IsSelected, the only value kept through the base's Get/Set, which defaults to
 * unselected.
 */
namespace CameraCompanion.Recordings.Schedules.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using Telvonex.UI.Mvvm;

    internal class WeekdayViewModel : ViewModelBase
    {
        public WeekdayViewModel(DayOfWeek day, string name, bool isSelected = false)
        {
            name.RequiresNotNull();
            this.Day = day;
            this.IsSelected = isSelected;
            this.Name = name;
        }

        public DayOfWeek Day { get; private set; }

        public bool IsSelected
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string Name { get; private set; }
    }
}
