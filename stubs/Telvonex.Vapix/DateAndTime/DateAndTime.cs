// Stand-in for the maker's Vapix API (Telvonex.Vapix.DateAndTime): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.DateAndTime
{
    public class DateTimeInfo
    {
        public DateTimeInfo(DateTime utcDateTime, string posixTimeZone, bool isDaylightSavingsEnabled)
        {
            this.UtcDateTime = utcDateTime;
            this.PosixTimeZone = posixTimeZone;
            this.IsDaylightSavingsEnabled = isDaylightSavingsEnabled;
        }

        public DateTime UtcDateTime { get; }

        /// <summary>The device's local time; the stand-in keeps no time zone rules, so it is the UTC time.</summary>
        public DateTime LocalDateTime => DateTime.SpecifyKind(this.UtcDateTime, DateTimeKind.Unspecified);

        public string PosixTimeZone { get; }

        public bool IsDaylightSavingsEnabled { get; }
    }



    public interface ITimeClient
    {
        Task<DateTimeInfo> GetDateTimeInfoAsync(VapixDevice device, CancellationToken ct);

        Task SetDateTimeAsync(VapixDevice device, DateTime dateTimeInUtc, CancellationToken ct);

        Task SetPosixTimeZoneAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct);
    }

    internal class TimeClient : ITimeClient
    {
        public Task<DateTimeInfo> GetDateTimeInfoAsync(VapixDevice device, CancellationToken ct)
        {
            return Task.FromResult(DeviceClock.Get(DeviceHost.Authorized(device)));
        }

        public Task SetDateTimeAsync(VapixDevice device, DateTime dateTimeInUtc, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(dateTimeInUtc, i.PosixTimeZone, i.IsDaylightSavingsEnabled));
            return Task.CompletedTask;
        }

        public Task SetPosixTimeZoneAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(i.UtcDateTime, timeZone, isDaylightSavingsEnabled));
            return Task.CompletedTask;
        }
    }

    /// <summary>A device's clock: the time it was set to runs on from when it was set; out of the box it is on UTC (POSIX "UTC0").</summary>
    public static class DeviceClock
    {
        public static DateTimeInfo Get(DeviceRecord state)
        {
            var info = state.Load<DateTimeInfo>("DateTimeInfo") ?? new DateTimeInfo(DateTime.UtcNow, "UTC0", false);
            var setAt = state.Load("DateTimeSetAt", DateTime.UtcNow);
            return new DateTimeInfo(info.UtcDateTime + (DateTime.UtcNow - setAt), info.PosixTimeZone, info.IsDaylightSavingsEnabled);
        }

        public static void Set(DeviceRecord state, Func<DateTimeInfo, DateTimeInfo> change)
        {
            lock (state)
            {
                state.Save("DateTimeInfo", change(Get(state)));
                state.Save("DateTimeSetAt", DateTime.UtcNow);
            }
        }
    }

    public interface IDateClient
    {
        Task<DateTime> GetDateAndTimeAsync(VapixDevice device, CancellationToken ct);

        Task SetDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct);

        Task SetLocalDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct);
    }

    internal class DateClient : IDateClient
    {
        public Task<DateTime> GetDateAndTimeAsync(VapixDevice device, CancellationToken ct)
        {
            return Task.FromResult(DeviceClock.Get(DeviceHost.Authorized(device)).UtcDateTime);
        }

        public Task SetDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(dateTime.ToUniversalTime(), i.PosixTimeZone, i.IsDaylightSavingsEnabled));
            return Task.CompletedTask;
        }

        public Task SetLocalDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct)
        {
            DeviceClock.Set(DeviceHost.Authorized(device), i => new DateTimeInfo(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc), i.PosixTimeZone, i.IsDaylightSavingsEnabled));
            return Task.CompletedTask;
        }
    }
}
