/*
 * Writes a door station's pulse time parameter; the task result tells whether the write succeeded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices
{
    /// <summary>
    /// Implemented by DoorStationPulseTimeService.
    /// </summary>
    internal interface IDoorStationPulseTimeService
    {
        Task<bool> SetPulseTimeParameterAsync(Device device, TimeSpan pulseTime, CancellationToken ct);
    }
}
