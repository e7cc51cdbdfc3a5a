/*
 * Creates EventWaiter instances, so callers can be given waiters instead of constructing them
 * directly.
 */
using System;

namespace Common.Events
{
    public interface IEventWaiterFactory
    {
        EventWaiter<T> CreateEventWaiter<T>(IObservable<T> observable, TimeSpan timeout);
        EventWaiter<T> CreateEventWaiter<T>(IObservable<T> observable, Predicate<T> predicate, TimeSpan timeout);
    }
}
