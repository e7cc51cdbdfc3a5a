/*
 * Supplies local and UTC time, the local time zone, and sources that cancel after a delay.
 */
using System.Threading;

namespace System;

public interface ITimeSource
{
    TimeZoneInfo LocalTimeZoneInfo { get; }

    DateTime GetLocalTime();
    DateTime GetUtcTime();
    CancellationTokenSource CreateCtsCanceledAfter(TimeSpan dueTime);
}
