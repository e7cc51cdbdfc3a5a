/*
 * Converts between the app's weekly recording schedules and the device's action-rule schedules,
 * and finds which schedules are in use. Adding a schedule anchors its start and end times of day
 * on the Unix epoch date, builds a Vevent with a weekly recurrence, serializes it through the
 * converter and sends it as a Schedule. Listing goes the other way: each device schedule
 * definition is parsed back into a Vevent, and a WeeklySchedule is rebuilt from the start time of
 * day plus the event's duration. Entries that cannot be shown are dropped without an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules.Schedules;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.ActionRules;

namespace CameraCompanion.Recordings.Schedules.Private
{
    internal class RecordScheduleService : IRecordScheduleService
    {
        /// <summary>
        /// Schedules carry only times of day, so a fixed date gives them a full DateTime for the
        /// Vevent; listing reads back only the time of day and the duration, so the chosen date
        /// never reaches the caller.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);
        private readonly IActionRuleClientWrapper actionRuleClientWrapper;
        private readonly IRfc5545VeventConverter veventConverter;

        public RecordScheduleService(
            IActionRuleClientWrapper actionRuleClientWrapper,
            IRfc5545VeventConverter veventConverter)
        {
            Parameter.RequiresNotNull(actionRuleClientWrapper, nameof(actionRuleClientWrapper));
            Parameter.RequiresNotNull(veventConverter, nameof(veventConverter));
            this.actionRuleClientWrapper = actionRuleClientWrapper;
            this.veventConverter = veventConverter;
        }

        public async Task<IList<WeeklySchedule>> ListRecordSchedulesAsync(
            Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            var result = await actionRuleClientWrapper.ListSchedulesAsync(device, ct);
            return HandleListSchedules(result);
        }

        public Task<string> AddRecordScheduleAsync(Device device, WeeklySchedule schedule)
        {
            var endTime = UnixEpoch.Add(schedule.EndTime);
            // An end at or before the start means the recording runs past midnight. For example,
            // 22:00 to 06:00 becomes 1970-01-01 22:00 to 1970-01-02 06:00, an 8-hour span, and
            // equal start and end times become a full 24-hour span.
            if (schedule.StartTime >= schedule.EndTime)
            {
                endTime = UnixEpoch.Add(schedule.EndTime.Add(TimeSpan.FromDays(1)));
            }

            var rfc5545Event = new Vevent(
                UnixEpoch.Add(schedule.StartTime),
                endTime,
                new VeventWeeklyRecurrence(schedule.Days));

            var recurrenceMatchString = veventConverter.BuildString(rfc5545Event);
            var scheduleToAdd = new Schedule(schedule.Id, schedule.Name, recurrenceMatchString);
            // No caller token is taken here, so the add cannot be cancelled once started.
            return actionRuleClientWrapper.AddScheduleAsync(device, scheduleToAdd, CancellationToken.None);
        }

        public async Task RemoveRecordScheduleAsync(Device device, string scheduleId)
        {
            await this.actionRuleClientWrapper.RemoveScheduleAsync(device, scheduleId, CancellationToken.None);
        }

        /// <summary>
        /// Collects the schedule ids referenced by enabled action rules whose names start with
        /// "ACC_". The sequence is lazy, so the filters run each time the caller enumerates it, and
        /// an id shared by several rules appears once per rule.
        /// </summary>
        public async Task<IEnumerable<string>> GetOtherVideoSourcesActiveScheduleIdsAsync(Device device,
            CancellationToken ct)
        {
            var actionRules = await actionRuleClientWrapper.ListActionRulesAsync(device, ct);

            return actionRules
                .Where(r => r.IsEnabled)
                .Where(r => r.ScheduleIds.Any())
                .Where(r => r.Name.StartsWith("ACC_", StringComparison.Ordinal))
                .SelectMany(r => r.ScheduleIds);
        }

        private IList<WeeklySchedule> HandleListSchedules(IEnumerable<Schedule> result)
        {
            IList<WeeklySchedule> schedules = new List<WeeklySchedule>();
            foreach (var schedule in result)
            {
                // Blank names or definitions are logged and skipped rather than failing the whole
                // list.
                if (string.IsNullOrWhiteSpace(schedule.Name) || string.IsNullOrWhiteSpace(schedule.ScheduleDefinition))
                {
                    Log.Warn("Hiding schedule with no name or definition");
                    continue;
                }

                // A definition the converter cannot turn into a Vevent is skipped silently.
                if (!(this.veventConverter.TryParse(schedule.ScheduleDefinition) is Vevent vevent))
                {
                    continue;
                }

                var startTime = vevent.StartTime.TimeOfDay;
                var duration = vevent.EndTime.Subtract(vevent.StartTime);
                // The end is rebuilt from the duration and not from the end's time of day, so
                // overnight schedules keep an end past 24 hours. For example, 22:00 to next-day
                // 06:00 gives a start of 22:00, a duration of 8 hours and an end of 1.06:00.
                var computedEndTime = startTime + duration;
                var days = vevent.Recurrence.Days;
                
                //  Not interested in schedules with no days and not interested
                //  in schedules that seem to be invalid
                if (!days.Any() || !IsStartAndEndTimeValid(startTime, computedEndTime, duration))
                {
                    continue;
                }

                var weeklySchedule = new WeeklySchedule(schedule.Name, startTime, computedEndTime, days, schedule.Id);
                schedules.Add(weeklySchedule);
            }

            return schedules;
        }

        /// <summary>
        /// This is a hack since the VAPIX API allows daily recording
        /// schedules spanning multiple days, which the Record UI currently 
        /// (2021-10-06) cannot handle.
        /// </summary>
        private static bool IsStartAndEndTimeValid(TimeSpan startTime, TimeSpan endTime, TimeSpan diff)
        {
            // All three conditions must hold: the end is after the start, the start is not
            // negative, and the span is at most one day. A 25-hour span is rejected, while a
            // 24-hour span passes.
            return endTime > startTime
                && startTime >= TimeSpan.FromDays(0)
                && diff <= TimeSpan.FromDays(1);
        }
    }
}
