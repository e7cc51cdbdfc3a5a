/*
 * Measures a device's clock offset asynchronously, then uses it to compute an adjusted recording
 * stop time, where the stop time may be null.
 */
using CameraCompanion.Devices;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Recordings.Private
{
    internal interface ITimeDifferenceHelper
    {
        Task<TimeSpan> GetTimeDifferenceAsync(Device device, CancellationToken ct);

        DateTime GetAdjustedStopTime(DateTime searchTime, DateTime startTime, DateTimeOffset startTimeLocal, DateTime? stopTime, TimeSpan timeDifference);
    }
}
