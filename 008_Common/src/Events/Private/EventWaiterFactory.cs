/*
 * Default factory that passes its arguments unchanged to the matching EventWaiter constructor.
 * Each call returns a new waiter whose timeout starts at that moment.
 */
using System;

namespace Common.Events.Private
{
    internal class EventWaiterFactory : IEventWaiterFactory
    {
        public EventWaiter<T> CreateEventWaiter<T>(IObservable<T> observable, TimeSpan timeout)
        {
            return new EventWaiter<T>(observable, timeout);
        }

        public EventWaiter<T> CreateEventWaiter<T>(IObservable<T> observable, Predicate<T> predicate, TimeSpan timeout)
        {
            return new EventWaiter<T>(observable, predicate, timeout);
        }
    }
}
