namespace CameraCompanion.Metadata
{
    /// <summary>
    /// Contains event topics to that will be sent from devices to listen for particular metadata events.
    /// </summary>
    internal static class MetadataEventTopics
    {
        /// <summary>
        /// Topics use namespace prefixes such as tns1 and tnsaxis, unlike the expanded form in
        /// MetadataEventTopicsForConnect.
        /// </summary>
        public const string VirtualInputEventTopic = "tns1:Device/tnsaxis:IO/VirtualInput";

        public const string CallStateChangeEventTopic = "tnsaxis:Call/StateChange";

        public const string DoorEventTopic = "tns1:Device/Trigger/Relay";

        public const string VisualConfirmationEventTopic = "tnsaxis:CameraApplicationPlatform/VMD/xinternal_data";

        /// <summary>
        /// Prefix that all camera application events start with, used for matching.
        /// </summary>
        public const string ApplicationEventTopicPrefix = "tnsaxis:CameraApplicationPlatform";
    }
}
