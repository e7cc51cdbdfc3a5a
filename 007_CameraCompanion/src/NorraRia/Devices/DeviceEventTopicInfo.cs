namespace CameraCompanion.NorraRia.Devices
{
    /// <summary>
    /// Information about the Event Topic that is to be subscribed to, when the
    /// Collector Agent in NorraRia is communicating with the device.
    /// This topic defines what type and what events the Collector Agent
    /// will report to NorraRia.
    /// </summary>
    public class DeviceEventTopicInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceEventTopicInfo"/> class.
        /// </summary>
        /// <param name="id">The Event Topic ID.</param>
        /// <param name="topic">The topic path.</param>
        public DeviceEventTopicInfo(string id, string topic)
        {
            // Both values are stored as given, with no validation.
            Id = id;
            Topic = topic;
        }

        /// <summary>
        /// Gets the Event Topic ID.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the topic path
        /// </summary>
        public string Topic { get; }
    }
}
