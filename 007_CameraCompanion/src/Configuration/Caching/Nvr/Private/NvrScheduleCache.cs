/*
 * Caches each recorder's weekly recording schedules by serial number on top of the shared recorder
 * cache base. GetAsync passes the serial to the base's GetCachedValueAsync.
 * RetrieveValueToCacheAsync lists the device's record schedules and wraps them in a ScheduleInfo
 * keyed by the device's serial number. The fallback is an empty ScheduleInfo for the requested
 * serial rather than null, so callers always get an object. Only the administrator access level is
 * declared valid.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Recordings.Schedules;
using CameraCompanion.Recordings.Schedules.Cache;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
    internal class NvrScheduleCache : NvrCacheBase<ScheduleInfo>, INvrScheduleCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator
        };

        private readonly IRecordScheduleService recordScheduleService;

        public NvrScheduleCache(INvrService nvrService,
                                IDeviceSerialLocker deviceSerialLocker,
                                ISimpleTaskCache<SerialNumber> taskCache,
                                IRecordScheduleService recordScheduleService,
                                ICurrentUserAccessLevelService currentUserAccessLevelService)
            : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.recordScheduleService = recordScheduleService;
        }

        public Task<ScheduleInfo> GetAsync(SerialNumber serialNumber)
        {
            return GetCachedValueAsync(serialNumber);
        }

        protected override ScheduleInfo GetDefaultValue(SerialNumber serialNumber)
        {
            // The fallback keeps the requested serial number, so an empty result can still be
            // matched to its recorder.
            return ScheduleInfo.Empty(serialNumber);
        }

        protected override async Task<ScheduleInfo> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // The schedules are awaited before being wrapped, because ScheduleInfo is built from
            // the finished list and not from a task.
            IList<WeeklySchedule> schedules = await recordScheduleService.ListRecordSchedulesAsync(device, ct);

            // The serial is taken from the resolved device rather than from the caller, so the
            // stored value carries the device's own serial number.
            return new ScheduleInfo(device.SerialNumber, schedules);
        }
    }
}
