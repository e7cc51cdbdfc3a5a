/*
 * Holds fully qualified event topics, each segment prefixed by its namespace URI in square
 * brackets, where MetadataEventTopics uses short prefixes. The members named Format carry one
 * placeholder to fill with string.Format.
 */
namespace CameraCompanion.Metadata
{
    /// <summary>
    /// Contains event topics to that will be sent from devices to listen for particular metadata events.
    /// </summary>
    public static class MetadataEventTopicsForConnect
    {
        public const string CallStateChangeEventTopic = "[http://www.telvonex.com/2009/event/topics]:Call/StateChange";

        public const string DoorChangeEventTopic = "[http://www.onvif.org/ver10/topics]:Device/Trigger/Relay";

        public const string IOEventTopic = "[http://www.onvif.org/ver10/topics]:Device/Trigger/DigitalInput";

        /// <summary>
        /// Fill with a camera number; for example, formatting with 1 makes the topic end in
        /// "Camera1ProfileANY", and the next three formats work the same way.
        /// </summary>
        public const string Vmd4AnyProfileTopicFormat = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/VMD/Camera{0}ProfileANY";

        public const string FenceGuardAnyProfileTopicFormat = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/FenceGuard/Camera{0}ProfileANY";

        public const string LoiteringGuardAnyProfileTopicFormat = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/LoiteringGuard/Camera{0}ProfileANY";

        public const string MotionGuardAnyProfileTopicFormat = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/MotionGuard/Camera{0}ProfileANY";

        /// <summary>
        /// Unlike the camera formats, the placeholder follows Device and the topic ends in
        /// ScenarioANY.
        /// </summary>
        public const string ObjectAnalyticsAnyScenarioTopicFormat = "[http://www.telvonex.com/2009/event/topics]:CameraApplicationPlatform/ObjectAnalytics/Device{0}ScenarioANY";

        /// <summary>
        /// Mixes two namespaces in one topic: a VideoAnalytics segment under the ONVIF URI, then a
        /// VMDLite segment under the other URI.
        /// </summary>
        public const string VmdLiteAnyProfileTopicFormat = "[http://www.onvif.org/ver10/topics]:VideoAnalytics/[http://www.telvonex.com/2009/event/topics]:VMDLite/Camera{0}ProfileANY";
    }
}
