/*
 * Supplies the waits between retries as an array of durations.
 */
using System;

namespace NorraRia.Vms.Private
{
    internal interface IRetryBackOffDurationProvider
    {
        TimeSpan[] Durations { get; }
    }
}
