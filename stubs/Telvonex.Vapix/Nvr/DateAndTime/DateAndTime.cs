// Stand-in for the maker's Vapix API (Telvonex.Vapix.Nvr.DateAndTime): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

using Telvonex.Vapix.DateAndTime;

namespace Telvonex.Vapix.Nvr.DateAndTime
{
    public interface IDateTimeClient
    {
        Task<DateTimeInfo> GetDateTimeAsync(VapixDevice device, CancellationToken ct);

        Task SetDateTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct);

        Task SetTimeZoneAndDaylightSavingAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct);
    }

    internal class DateTimeClient : IDateTimeClient
    {
        public Task<DateTimeInfo> GetDateTimeAsync(VapixDevice device, CancellationToken ct)
        {
            return Task.FromResult(DeviceClock.Get(DeviceHost.Authorized(device)));
        }

        public Task SetDateTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(dateTime.ToUniversalTime(), i.PosixTimeZone, i.IsDaylightSavingsEnabled));
            return Task.CompletedTask;
        }

        public Task SetTimeZoneAndDaylightSavingAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(i.UtcDateTime, timeZone, isDaylightSavingsEnabled));
            return Task.CompletedTask;
        }
    }
}
