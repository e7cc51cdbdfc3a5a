using Newtonsoft.Json;

namespace NorraRia.Notifier
{
    /// <summary>
    /// The notification schedule of one event topic of a device.
    /// </summary>
    public sealed class ScheduleDto
    {
        public ScheduleDto(string schedule, string topic)
        {
            Schedule = schedule;
            Topic = topic;
        }

        [JsonProperty(Required = Required.Always)]
        public string Schedule { get; }

        [JsonProperty(Required = Required.Always)]
        public string Topic { get; }
    }
}
