/*
 * Bundles one calendar day with its events. The date is cut to midnight, so 14:35 becomes 00:00 of
 * that day. Events are copied into a new concurrent observable collection.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System;
using System.Collections.Immutable;

namespace CameraCompanion.EventList.Private
{
    internal class EventDayViewModelParameters
    {
        public EventDayViewModelParameters(DateTime dateTime, IEventViewModel eventVm) : this(dateTime, ImmutableArray.Create<IEventViewModel>(eventVm))
        {
        }

        public EventDayViewModelParameters(DateTime dateTime, IImmutableList<IEventViewModel> events)
        {
            Date = dateTime.Date;
            Events = new ConcurrentObservableCollection<IEventViewModel>();
            Events.AddRange(events);
        }

        public DateTime Date { get; }

        public ConcurrentObservableCollection<IEventViewModel> Events { get; }
    }
}
