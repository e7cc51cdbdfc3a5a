/*
 * Gets a device's schedule info from a cache asynchronously, keyed by serial number.
 */
using System.Threading.Tasks;
using CameraCompanion.Recordings.Schedules.Cache;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr
{
    internal interface INvrScheduleCache
    {
        Task<ScheduleInfo> GetAsync(SerialNumber serialNumber);
    }
}
