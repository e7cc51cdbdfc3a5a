using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Recordings.Schedules;
using CameraCompanion.Recordings.Schedules.Cache;
using Common;
using CameraCompanion.Configuration.Caching.CacheService.Private;

namespace CameraCompanion.Configuration.Caching.CacheService
{
    /// <summary>
    /// Implemented by ScheduleCacheService.
    /// </summary>
    internal interface IScheduleCacheService
    {
        Task<IImmutableList<WeeklySchedule>> GetScheduleAsync( SerialNumber serialNumber, IEnumerable<ActionRule> actionRules);

        Task<IImmutableList<WeeklySchedule>> GetAvailableSchedulesAsync(SerialNumber serialNumber);
    }
}
