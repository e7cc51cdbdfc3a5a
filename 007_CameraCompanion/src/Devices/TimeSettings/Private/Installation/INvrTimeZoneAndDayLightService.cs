/*
 * Sets an NVR's time zone together with its daylight saving flag, and reads the time zone back
 * wrapped in a ServiceResponse.
 */
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using System.Threading;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Installation
{
    interface INvrTimeZoneAndDayLightService
    {
        Task<bool> SetTimeZoneAndDayLightSavingAsync(Device device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct);
        Task<ServiceResponse<string>> GetTimeZoneAsync(Device device, CancellationToken ct);
    }
}
