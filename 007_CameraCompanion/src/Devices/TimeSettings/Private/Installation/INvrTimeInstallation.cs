/*
 * Sets date and time on an NVR device and returns success as a bool.
 */
using System.Threading.Tasks;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    interface INvrTimeInstallation
    {
        Task<bool> SetDateTimeAsync(Device device, CancellationToken ct);
    }
}
