using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reactive.Subjects;
using System.Windows.Input;
using System;
using CameraCompanion.Devices.Schedules;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.ViewModels
{
    /// <summary>
    /// Implemented by TimeslotViewModel.
    /// </summary>
    internal interface ITimeslotViewModel
    {
        IObservable<TimeslotChangedNotification> TimeslotChanged { get; }

        ICommand DeleteCommand { get; }

        IList<string> Labels { get; }

        ObservableCollection<DayOfWeek> Days { get; }

        Time Start { get; set; }

        Time End { get; set; }

        Timeslot GetTimeSlot();

        void Dispose();
    }
}
