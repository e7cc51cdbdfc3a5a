/*
 * Builds the event descriptions, each a topic filter plus a message filter, that action rule
 * conditions use for storage state, PIR motion and video motion detection. It also recognizes
 * motion descriptions read back from a device. Storage events match one disk by its disk_id and a
 * flag set to "1" or "0". Motion events always filter on the active state "1". Video motion topics
 * are templates: the builders fill in a one-based video source number, and regexes built from the
 * same templates recognize any filled-in topic.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;

    using Telvonex.Vapix.ActionRules;

    using global::Common;

    internal static class RuleConditionApi
    {
        internal const string Storage = "Storage";

        internal const string Status = "Status";

        internal const string Available = "Available";

        internal const string Full = "Full";

        internal const string Locked = "Locked";

        internal const string Disruption = "Disruption";

        internal const string UniversalMotionDetection = "UniversalMotionDetection";

        /// <summary>
        /// Message filter values use "1" for true and "0" for false, through
        /// BoolToMessageFilterState.
        /// </summary>
        private const string Active = "1";

        private const string Inactive = "0";

        private const string DiskId = "disk_id";

        /// <summary>
        /// Available, Locked and Full topics join an ONVIF Storage part, a Telvonex Status part and
        /// a plain state part; the disruption topic below has no ONVIF part.
        /// </summary>
        private static readonly string StorageAvailableTopic = TopicFilter.Combine(
            TopicFilter.CreateOnvif(Storage),
            TopicFilter.CreateTelvonex(Status),
            TopicFilter.Create(Available));

        private static readonly string StorageLockedTopic = TopicFilter.Combine(
            TopicFilter.CreateOnvif(Storage),
            TopicFilter.CreateTelvonex(Status),
            TopicFilter.Create(Locked));

        private static readonly string StorageFullTopic = TopicFilter.Combine(
            TopicFilter.CreateOnvif(Storage),
            TopicFilter.CreateTelvonex(Status),
            TopicFilter.Create(Full));

        private static readonly string StorageDisruptionTopic = TopicFilter.Combine(
            TopicFilter.CreateTelvonex(Storage),
            TopicFilter.Create(Disruption));

        private static readonly string PirMotionDetectionTopic = TopicFilter.Combine(
            TopicFilter.CreateOnvif("Device"),
            TopicFilter.CreateTelvonex("Sensor"),
            TopicFilter.Create("PIR"));

        /// <summary>
        /// {0} is the one-based camera number, filled in by VideoMotionDetection4Event or replaced
        /// by a digit pattern in Vmd4Regex.
        /// </summary>
        private static readonly string VideoMotionDetection4Topic = TopicFilter.CreateTelvonex("CameraApplicationPlatform/VMD/Camera{0}ProfileANY");

        private static readonly string VideoMotionDetectionUniversalTopic = TopicFilter.Combine(
            TopicFilter.CreateOnvif("VideoAnalytics"),
            TopicFilter.CreateTelvonex("UniversalMotionDetection/DeviceId{0}/Channel{1}"));

        /// <summary>
        /// Replacing {0} with \d matches a single-digit camera number; the pattern is not anchored,
        /// so it matches anywhere inside a topic filter.
        /// </summary>
        private static readonly Regex Vmd4Regex = new Regex(
            string.Format(CultureInfo.InvariantCulture, VideoMotionDetection4Topic, "\\d"));

        /// <summary>
        /// {0} becomes exactly 12 word characters ending at a word boundary, in the slot the
        /// builder fills with the serial number, and {1} becomes a single-digit channel.
        /// </summary>
        private static readonly Regex VmdUniversalRegex = new Regex(
            string.Format(CultureInfo.InvariantCulture, VideoMotionDetectionUniversalTopic, @"\w{12}\b", @"\d"));

        internal static EventDescription StorageAvailableEvent(string diskId, bool isAvailable)
        {
            // Both conditions must hold: the event's disk_id equals diskId, and its available flag
            // is "1" for true or "0" for false.
            var messageFilter = MessageFilter.Combine(
                MessageFilter.Create(DiskId, diskId),
                MessageFilterOperator.And,
                MessageFilter.Create("available", BoolToMessageFilterState(isAvailable)));

            return new EventDescription(StorageAvailableTopic, messageFilter);
        }

        internal static EventDescription StorageLockedEvent(string diskId, bool isLocked)
        {
            var messageFilter = MessageFilter.Combine(
                MessageFilter.Create(DiskId, diskId),
                MessageFilterOperator.And,
                MessageFilter.Create("locked", BoolToMessageFilterState(isLocked)));

            return new EventDescription(StorageLockedTopic, messageFilter);
        }

        internal static EventDescription StorageDisruptionEvent(string diskId, bool isDisruption)
        {
            var messageFilter = MessageFilter.Combine(
                MessageFilter.Create(DiskId, diskId),
                MessageFilterOperator.And,
                MessageFilter.Create("disruption", BoolToMessageFilterState(isDisruption)));

            return new EventDescription(StorageDisruptionTopic, messageFilter);
        }

        internal static EventDescription StorageFullEvent(string diskId, bool isFull)
        {
            var messageFilter = MessageFilter.Combine(
                MessageFilter.Create(DiskId, diskId),
                MessageFilterOperator.And,
                MessageFilter.Create("full", BoolToMessageFilterState(isFull)));

            return new EventDescription(StorageFullTopic, messageFilter);
        }

        internal static EventDescription PirMotionDetectionEvent()
        {
            var topicFilter = PirMotionDetectionTopic;
            // The PIR condition is always the active state; no inactive variant is built.
            var messageFilter = MessageFilter.Create("state", BoolToMessageFilterState(true));
            return new EventDescription(topicFilter, messageFilter);
        }

        internal static EventDescription VideoMotionDetection4Event(uint videoSourceIndex)
        {
            var messageFilter = MessageFilter.Create("active", BoolToMessageFilterState(true));
            return new EventDescription(
                VideoMotionDetection4Topic.FormatInvariant(videoSourceIndex + 1),
                messageFilter);
        }

        internal static EventDescription VideoMotionDetectionUniversalEvent(SerialNumber serialNumber, uint videoSourceIndex)
        {
            var messageFilter = MessageFilter.Create("active", BoolToMessageFilterState(true));
            return new EventDescription(
                VideoMotionDetectionUniversalTopic.FormatInvariant(serialNumber, videoSourceIndex + 1),
                messageFilter);
        }

        internal static bool IsVideoMotionDetection4(EventDescription description)
        {
            // Regex matching accepts the topic for any single-digit camera number, not just one
            // specific index.
            return Vmd4Regex.IsMatch(description.TopicFilter);
        }

        internal static bool IsVideoMotionDetectionUniversal(EventDescription description)
        {
            return VmdUniversalRegex.IsMatch(description.TopicFilter);
        }

        internal static bool IsPirMotionDetection(EventDescription description)
        {
            // A prefix match that ignores case, so a PIR topic with further segments after the
            // fixed part still counts.
            return IsMatchingTopic(PirMotionDetectionTopic, description);
        }

        private static bool IsMatchingTopic(string topic, EventDescription description)
        {
            return description.TopicFilter.StartsWith(topic, StringComparison.OrdinalIgnoreCase);
        }

        private static string BoolToMessageFilterState(bool isActive)
        {
            return isActive ? Active : Inactive;
        }
    }
}
