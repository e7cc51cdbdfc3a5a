using System.Collections.Generic;
using Newtonsoft.Json;

namespace NorraRia.Notifier
{
    /// <summary>
    /// The schedules of a device, one per event topic.
    /// </summary>
    public sealed class TopicSchedulesDto
    {
        public TopicSchedulesDto(IReadOnlyList<ScheduleDto> topicSchedules)
        {
            TopicSchedules = topicSchedules ?? new ScheduleDto[0];
        }

        [JsonProperty]
        public IReadOnlyList<ScheduleDto> TopicSchedules { get; }
    }
}
