/*
 * Caches each device's record schedules, keyed by serial number, as a single shared instance
 * refreshed manually through the base cache at high priority. Readers go through
 * GetSchedulesAsync, which hands the serial to the base's cached lookup.
 * RetrieveValueFromDeviceAsync and GetDefaultValue are the overrides that supply the fetched value
 * and the fallback value.
 */
namespace CameraCompanion.Recordings.Schedules.Cache.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;

    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using CameraCompanion.Common.Service.Cache;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Configuration.Caching.Manual;
    using CameraCompanion.Devices;
    using global::Common;

    [SingleInstance]
    internal class ScheduleCache : ManuallyRefreshedDeviceCachePluginBase<ScheduleInfo>, IScheduleCache
    {
        private readonly IRecordScheduleService recordScheduleService;

        public ScheduleCache(ISimpleTaskCache<SerialNumber> taskCache, IRecordScheduleService recordScheduleService)
            :base(taskCache)
        {
            this.recordScheduleService = recordScheduleService;
        }

        public override RefreshPriority RefreshPriority => RefreshPriority.High;

        public Task<ScheduleInfo> GetSchedulesAsync(SerialNumber serialNumber)
        {
            // A null, empty or whitespace serial fails here, before the cache is touched.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            return GetCachedValueAsync(serialNumber);
        }

        protected override ScheduleInfo GetDefaultValue(SerialNumber serial)
        {
            // The fallback is an empty schedule list tagged with the serial rather than null, so
            // readers can enumerate it directly.
            return ScheduleInfo.Empty(serial);
        }

        protected override async Task<ScheduleInfo> RetrieveValueFromDeviceAsync(Device device, CancellationToken ct)
        {
            try
            {
                IList<WeeklySchedule> result = await recordScheduleService.ListRecordSchedulesAsync(device, ct);
                return new ScheduleInfo(device.SerialNumber, result);
            }
            catch (VapixException e)
            {
                // Only VapixException is handled: it is logged, the base is asked to set the last
                // cached value or the default for this serial, and null is returned. Any other
                // exception propagates to the caller.
                Log.Warn($"Error retrieving schedules for {device}. {e}.");
                SetLastCachedValueOrDefault(device.SerialNumber);
                return null;
            }
        }        
    }
}
