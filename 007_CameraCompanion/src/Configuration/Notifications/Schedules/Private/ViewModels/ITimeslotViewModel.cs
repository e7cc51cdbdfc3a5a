/*
 * A disposable view model for one time slot: it signals its changes through an observable, keeps
 * its days in a collection and builds a Timeslot on request.
 */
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
    internal interface ITimeslotViewModel : IDisposable
    {
        IObservable<TimeslotChangedNotification> TimeslotChanged { get; }

        /// <summary>
        /// An observable collection raises change events, so bound views see days as they are added
        /// or removed.
        /// </summary>
        ObservableCollection<DayOfWeek> Days { get; }

        Timeslot GetTimeSlot();
    }
}
