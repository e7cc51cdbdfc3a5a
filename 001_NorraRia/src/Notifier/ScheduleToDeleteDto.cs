using Newtonsoft.Json;

namespace NorraRia.Notifier
{
    /// <summary>
    /// Names the event topic whose schedule is removed.
    /// </summary>
    public sealed class ScheduleToDeleteDto
    {
        public ScheduleToDeleteDto(string topic)
        {
            Topic = topic;
        }

        [JsonProperty(Required = Required.Always)]
        public string Topic { get; }
    }
}
