/*
 * Estimates how far the local clock is ahead of a device's clock and uses such a difference to
 * derive a search stop time when none was returned. The time difference comes from one device time
 * request, with half of its measured round trip subtracted as the one-way network delay.
 */
namespace CameraCompanion.Recordings.Private
{
	using System;
	using System.Diagnostics;
	using System.Threading;
	using System.Threading.Tasks;

	using Telvonex.Core.Logging;

	using CameraCompanion.Devices;
	using CameraCompanion.Devices.TimeSettings;

	using JetBrains.Annotations;

	internal class TimeDifferenceHelper : ITimeDifferenceHelper
	{
		[NotNull]
		private readonly ITimeSource timeSource;

		[NotNull]
		private readonly IProductTypeService productTypeService;

		[NotNull]
		private readonly IDateTimeService dateTimeService;

		public TimeDifferenceHelper([NotNull] ITimeSource timeSource, [NotNull] IProductTypeService productTypeService, [NotNull] IDateTimeService dateTimeService)
		{
			this.timeSource = timeSource;
			this.productTypeService = productTypeService;
			this.dateTimeService = dateTimeService;
		}

		#region ITimeDifferenceHelper

		public async Task<TimeSpan> GetTimeDifferenceAsync(Device device, CancellationToken ct)
		{
			using (Log.CreateDisposableContext(default(string)))
			{
				var networkDelayStopWatch = Stopwatch.StartNew();

				var productType = productTypeService.Get(device.SerialNumber);
				var deviceTimeResponse = await dateTimeService.GetDateTimeAsync(device, productType, ct);
				// When the request fails, zero is returned, so the device is treated as in sync
				// instead of raising an error.
				if (!deviceTimeResponse.TryGetResult(out var deviceTime))
				{
					Log.Info($"Could not get time for {device}, returning {TimeSpan.Zero}.");
					return TimeSpan.Zero;
				}

				networkDelayStopWatch.Stop();
				var localTime = this.timeSource.GetLocalTime();

				// The round trip is halved as the one-way delay. For example, a 200 ms round trip
				// gives 100 ms; local 12:00:05.000 and device 12:00:00.000 then give +4.9 s, where
				// a positive value means the local clock is ahead.
				var networkDelay = TimeSpan.FromTicks(networkDelayStopWatch.Elapsed.Ticks / 2);
				var timeDifference = localTime - networkDelay - deviceTime;

				Log.Info($"{device} has time difference of {timeDifference}.");
				return timeDifference;
			}
		}

		/// <summary>
		/// Does adjustment on endTime (stopTime) if needed (no endTime)
		/// </summary>
		/// <param name="searchTime">Last matched search time</param>
		/// <param name="startTime">Returned search start time</param>
		/// <param name="startTimeLocal">Search start time (local)</param>
		/// <param name="stopTime">Returned search stop time</param>
		/// <param name="timeDifference">Time difference FROM device</param>
		/// <returns>stopTime if it has a value, otherwise searchTime adjusted for the time difference and the offset change</returns>
		public DateTime GetAdjustedStopTime(DateTime searchTime, DateTime startTime, DateTimeOffset startTimeLocal, DateTime? stopTime, TimeSpan timeDifference)
		{
			if (!stopTime.HasValue)
			{
				// This uses the local time zone's offset at startTime, not the device's zone. The
				// difference between it and the search start offset corrects for an offset change,
				// such as daylight saving, between the two.
				var deviceOffset = timeSource.LocalTimeZoneInfo.GetUtcOffset(startTime);
				var stopTimeOffset = startTimeLocal.Offset;
				var deviceAndTimeSourcesOffsetDifference = deviceOffset - stopTimeOffset;

				var timeDifferenceWithOffsetChangeAdjustment = timeDifference - deviceAndTimeSourcesOffsetDifference;
				// For example, offsets +2h and +1h make the adjustment 1h. A 5 s difference then
				// becomes -59:55, so the stop time is searchTime plus 59 min 55 s.
				var adjustedStopTime = searchTime - timeDifferenceWithOffsetChangeAdjustment;
				return adjustedStopTime;
			}

			// An explicit stop time is returned unchanged, with no adjustment.
			return stopTime.Value;
		}

		#endregion
	}
}
