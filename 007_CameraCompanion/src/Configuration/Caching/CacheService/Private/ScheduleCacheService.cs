/*
 * Reads the weekly schedules for a device. They come from the NVR schedule cache when the serial
 * number belongs to a known NVR, and from the general schedule cache otherwise. One method returns
 * every schedule, and the other keeps only those that the given action rules reference.
 */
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

namespace CameraCompanion.Configuration.Caching.CacheService.Private
{
    internal class ScheduleCacheService : IScheduleCacheService
    {
        private readonly IScheduleCache scheduleCache;
        private readonly INvrScheduleCache nvrScheduleCache;
        private readonly INvrService nvrService;

        public ScheduleCacheService(
            IScheduleCache scheduleCache,
            INvrScheduleCache nvrScheduleCache,
            INvrService nvrService)
        {
            this.scheduleCache = scheduleCache;
            this.nvrScheduleCache = nvrScheduleCache;
            this.nvrService = nvrService;
        }

        public async Task<IImmutableList<WeeklySchedule>> GetScheduleAsync(
            SerialNumber serialNumber, 
            IEnumerable<ActionRule> actionRules)
        {
            ScheduleInfo scheduleInfo;
            // The device found here is not used; the lookup only chooses which cache is read.
            if (nvrService.TryGetDevice(serialNumber, out var device))
            {
                scheduleInfo = await nvrScheduleCache.GetAsync(serialNumber);
            }
            else
            {
                scheduleInfo = await scheduleCache.GetSchedulesAsync(serialNumber);
            }

            // Keeps a schedule when at least one action rule lists its Id in ScheduleIds; for
            // example, schedules A and B with a single rule referencing B yield only B, and an
            // empty rule set yields an empty list.
            return scheduleInfo.WeeklySchedules.Where(ws =>
                                 actionRules.Contains(ar => ar.ScheduleIds.Contains(ws.Id))
                             ).ToImmutableList();
        }

        public async Task<IImmutableList<WeeklySchedule>> GetAvailableSchedulesAsync(SerialNumber serialNumber)
        {
            ScheduleInfo scheduleInfo;
            if (nvrService.TryGetDevice(serialNumber, out var device))
            {
                scheduleInfo = await nvrScheduleCache.GetAsync(serialNumber);
            }
            else
            {
                scheduleInfo = await scheduleCache.GetSchedulesAsync(serialNumber);
            }

            // Uses the same cache choice as GetScheduleAsync but applies no filtering.
            return scheduleInfo.WeeklySchedules.ToImmutableList();
        }
    }
}
