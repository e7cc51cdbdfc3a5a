/*
 * Holds the events of one calendar date and keeps ContainsNewEvents true while any held event is
 * not yet seen. The flag is recomputed on each Add and Remove, and whenever the mediator publishes
 * an EventSeenNotification for an event this day currently holds. A midnight notification
 * re-raises the Date change so bound views read it again. Instances compare equal and hash by Date
 * alone, and Dispose ends both subscriptions.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CameraCompanion.Common.Utility;
using CameraCompanion.EventList.Private;
using Common;
using Common.Mediating;

namespace CameraCompanion.EventList
{
	internal class EventDayViewModel : ViewModelBase, IEquatable<EventDayViewModel>, IDisposable
	{
		private readonly IDisposable mediatorSubscription;
		private readonly IDisposable midnightSubscription;

		public EventDayViewModel(EventDayViewModelParameters parameters, IMediator mediator, IMidnightNotifier midnightNotifier)
		{
			Date = parameters.Date;
			Events = new ConcurrentObservableCollection<IEventViewModel>();
			foreach (IEventViewModel vm in parameters.Events)
			{
				// Add recomputes the flag on each call, so ContainsNewEvents is already correct
				// for the initial events when the constructor finishes.
				Add(vm);
			}
			
			// Membership is checked when each notification arrives, so events seen on other days
			// do not trigger a recomputation here.
			mediatorSubscription = mediator.DataObservable<EventSeenNotification>()
				.Where(n => Events.Contains(n.Event))
				.Subscribe(HandleEventSeen);

			midnightSubscription = midnightNotifier.MidnightOccured
				.Subscribe(_ => ReevaluateDate());
		}

		public IConcurrentObservableCollection<IEventViewModel> Events { get; }

		public DateTime Date
		{
			get => Get<DateTime>();
			private set => Set(value);
		}

		public bool ContainsNewEvents
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public static bool operator == (EventDayViewModel first, EventDayViewModel second)
		{
			return Equals(first, second);
		}

		public static bool operator != (EventDayViewModel first, EventDayViewModel second)
		{
			return !Equals(first, second);
		}
		
		public void Add(IEventViewModel vm)
		{
			Events.Add(vm);
			CheckForNewEvents();
		}

		public void Remove(IEventViewModel vm)
		{
			Events.Remove(vm);
			CheckForNewEvents();
		}

		public void RemoveAllEventsForDevice(SerialNumber serialNumber)
		{
			foreach (IEventViewModel eventVm in Events.Where(e => e.SerialNumber.Equals(serialNumber)))
			{
				Events.Remove(eventVm);
			}
		}

		/// <summary>
		/// Date keeps its value; only listeners are told to fetch it again.
		/// </summary>
		public void ReevaluateDate()
		{
			// Forces re-evaluation of the date to see if it's correct
			OnPropertyChanged(nameof(Date));
		}

		public bool Equals(EventDayViewModel other)
		{
			return Equals(this, other);
		}

		public override bool Equals(object obj)
		{
			if (!(obj is EventDayViewModel eventListDayViewModel))
			{
				return false;
			}

			return Equals(this, eventListDayViewModel);
		}

		/// <summary>
		/// Hashing on Date alone matches equality, which also compares Date only.
		/// </summary>
		public override int GetHashCode()
		{
			return Date.GetHashCode();
		}

		public void Dispose()
		{
			mediatorSubscription?.Dispose();
			midnightSubscription?.Dispose();
		}

		private void HandleEventSeen(EventSeenNotification notification)
		{
			CheckForNewEvents();
		}

		private void CheckForNewEvents()
		{
			ContainsNewEvents = Events.Any(e => !e.IsSeen);
		}

		/// <summary>
		/// Two nulls are equal and a single null is unequal; otherwise the dates decide, e.g. two
		/// instances dated the same day are equal whatever events they hold.
		/// </summary>
		private static bool Equals(EventDayViewModel first, EventDayViewModel second)
		{
			DateTime? firstDate = first?.Date;
			DateTime? secondDate = second?.Date;

			if (firstDate.HasValue != secondDate.HasValue)
			{
				return false;
			}

			if (!firstDate.HasValue)
			{
				return true;
			}

			return firstDate.Value == secondDate.Value;
		}
	}
}
