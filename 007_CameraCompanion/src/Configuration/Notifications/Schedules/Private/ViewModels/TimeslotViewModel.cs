/*
 * Wraps one Timeslot so its days and its start and end times can be edited. It copies the slot's
 * values at construction, and GetTimeSlot builds a new Timeslot from the current state. Each real
 * change to Start or End, and each change to Days while the view is loaded, is pushed through
 * TimeslotChanged. The owning schedule view model throttles this stream and saves. Deletion is
 * handed back to the owner through the action passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reactive.Subjects;
using System.Windows.Input;
using CameraCompanion.Devices.Schedules;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Configuration.Notifications.Schedules.Private.ViewModels
{
    internal class TimeslotViewModel : ViewModelBase, ITimeslotViewModel
    {
        private readonly Action<ITimeslotViewModel> deleteAction;
        /// <summary>
        /// Backs TimeslotChanged; the notifications carry no data, so subscribers must read the
        /// current values through GetTimeSlot.
        /// </summary>
        private readonly Subject<TimeslotChangedNotification> subject;

        public TimeslotViewModel(Timeslot timeslot, Action<ITimeslotViewModel> deleteAction)
        {
            this.deleteAction = deleteAction;

            subject = new Subject<TimeslotChangedNotification>();

            // Days is a new collection, so editing it does not alter the Timeslot passed in.
            Days = new ObservableCollection<DayOfWeek>(timeslot.Days);
            Start = timeslot.Start;
            End = timeslot.End;

            DeleteCommand = new RelayCommand(HandleDelete);

            // Telvonex labels at 0, 6, 12, 18 and 24 hours in the user's short time format; 24 h lands
            // on the next day's midnight, so the last label shows the same as the first.
            var shortTimePattern = DateTimeFormatInfo.CurrentInfo?.ShortTimePattern;

            var cultureInfo = CultureInfo.CurrentCulture;
            Labels = new[] 
                     { 
                         new DateTime().Add(TimeSpan.FromHours(0)).ToString(shortTimePattern, cultureInfo),
                         new DateTime().Add(TimeSpan.FromHours(6)).ToString(shortTimePattern, cultureInfo),
                         new DateTime().Add(TimeSpan.FromHours(12)).ToString(shortTimePattern, cultureInfo),
                         new DateTime().Add(TimeSpan.FromHours(18)).ToString(shortTimePattern, cultureInfo),
                         new DateTime().Add(TimeSpan.FromHours(24)).ToString(shortTimePattern, cultureInfo),
                     };
        }

        public IObservable<TimeslotChangedNotification> TimeslotChanged => subject;
        public ICommand DeleteCommand { get; }

        public IList<string> Labels
        {
            get { return Get<IList<string>>(); }
            private set { Set(value); }
        }
        public ObservableCollection<DayOfWeek> Days
        {
            get { return Get<ObservableCollection<DayOfWeek>>(); }
            private set { Set(value); }
        }
        public Time Start
        {
            get { return Get<Time>(); }
            set
            {
                // The notification fires only when the value really differs, and it fires before
                // Set stores the value. This is fine for the owner, whose throttled subscriber
                // reads the value at least a second later.
                if (Start != value)
                    subject.OnNext(new TimeslotChangedNotification());
                
                Set(value);
            }
        }
        public Time End
        {
            get { return Get<Time>(); }
            set
            {
                if (End != value)
                    subject.OnNext(new TimeslotChangedNotification());

                Set(value);
            }
        }

        /// <summary>
        /// Builds a fresh Timeslot from the current values each time it is called, and
        /// HandleSaveAsync and DataIsValid both call it.
        /// </summary>
        public Timeslot GetTimeSlot()
        {
            return new Timeslot(Days, Start, End);
        }

        public void Dispose()
        {
            // The check makes repeated calls harmless, since the owner can dispose a slot from
            // several paths.
            if (subject.IsDisposed)
                return;

            subject.Dispose();
        }
        
        /// <summary>
        /// Day toggles are reported only between OnLoaded and OnUnloaded, because the handler is
        /// attached and detached here.
        /// </summary>
        public override void OnLoaded()
        {
            Days.CollectionChanged += OnDaysCollectionChanged;
        }

        public override void OnUnloaded()
        {
            Days.CollectionChanged -= OnDaysCollectionChanged;
        }

        private void HandleDelete()
        {
            deleteAction(this);
        }

        private void OnDaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            subject.OnNext(new TimeslotChangedNotification());
        }
    }
}
