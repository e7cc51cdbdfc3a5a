/*
 * Describes a disposable timer that raises Tick, with a settable Interval and AutoReset flag.
 */
using System;

namespace Common.Timers;

public interface ITimer : IDisposable
{
    event EventHandler<EventArgs> Tick;
    TimeSpan Interval { get; set; }
    bool AutoReset { get; set; }
    void StartTimer();
    void StopTimer();
}
