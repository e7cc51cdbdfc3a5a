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
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<DateTimeInfo>("DateTimeInfo"));
        }

        public Task SetDateTimeAsync(VapixDevice device, DateTime dateTimeInUtc, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("DateTime", dateTimeInUtc);
            return Task.CompletedTask;
        }

        public Task SetPosixTimeZoneAsync(VapixDevice device, string timeZone, bool isDaylightSavingsEnabled, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"SetPosixTimeZoneAsync({timeZone}, {isDaylightSavingsEnabled})");
            return Task.CompletedTask;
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
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<DateTime>("DateAndTime"));
        }

        public Task SetDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("DateAndTime", dateTime);
            return Task.CompletedTask;
        }

        public Task SetLocalDateAndTimeAsync(VapixDevice device, DateTime dateTime, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Save("LocalDateAndTime", dateTime);
            return Task.CompletedTask;
        }
    }
}
