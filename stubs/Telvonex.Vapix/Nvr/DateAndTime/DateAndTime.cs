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
    /// <summary>A recorder's clock as getdatetime.cgi reports it: the time and its time zone.</summary>
    public class NvrDateTimeInfo
    {
        public NvrDateTimeInfo(DateTime dateTime, string timeZone)
        {
            this.DateTime = dateTime;
            this.TimeZone = timeZone;
        }

        public DateTime DateTime { get; }

        public string TimeZone { get; }
    }

    public interface IDateTimeClient
    {
        Task<NvrDateTimeInfo> GetDateTimeAsync(VapixDevice device, CancellationToken ct);

        Task SetDateTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct);

        Task SetTimeZoneAndDaylightSavingAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct);
    }

    internal class DateTimeClient : IDateTimeClient
    {
        public Task<NvrDateTimeInfo> GetDateTimeAsync(VapixDevice device, CancellationToken ct)
        {
            var info = DeviceClock.Get(DeviceHost.Authorized(device));
            return Task.FromResult(new NvrDateTimeInfo(info.UtcDateTime, info.PosixTimeZone));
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
