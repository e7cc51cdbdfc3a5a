/*
 * Supplies two retry delays, none then three seconds, giving two retries.
 */
using System;

namespace NorraRia.Vms.Private
{
    internal class RetryBackOffDurationProvider : IRetryBackOffDurationProvider
    {
        public TimeSpan[] Durations { get; } = new[]
        {
            TimeSpan.Zero,
            TimeSpan.FromSeconds(3)
        };
    }
}
