/*
 * Gets weekly schedules for one device by serial number. One call takes a set of action rules from
 * the caller, and the other asks for the schedules available; both return immutable lists
 * asynchronously.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Vapix.ActionRules;
using Common;
using CameraCompanion.Configuration.Caching.CacheService.Private;
using CameraCompanion.Recordings.Schedules;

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
