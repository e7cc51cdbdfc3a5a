/*
 * Disposable listener, started per user id, that exposes received events as an observable until it
 * is stopped.
 */
using System;
using System.Threading.Tasks;

namespace NorraRia.Event
{
    public interface IEventStreamListener : IDisposable
    {
        IObservable<EventDto> EventReceived { get; }

        Task StartAsync(string userId);

        Task StopAsync();
    }
}
