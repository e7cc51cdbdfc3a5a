using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices
{
    internal interface IDoorStationPulseTimeService
    {
        Task<bool> SetPulseTimeParameterAsync(Device device, TimeSpan pulseTime, CancellationToken ct);
    }
}
