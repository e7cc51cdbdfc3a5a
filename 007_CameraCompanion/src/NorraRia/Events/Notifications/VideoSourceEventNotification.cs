namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification that a video source has been added or removed. Contains video source data.
    /// </summary>
    public class VideoSourceEventNotification
    {
        /// <summary>
        /// Takes every value as given without checks. The device ID is a plain string here, not a
        /// typed ID.
        /// </summary>
        public VideoSourceEventNotification(VideoSourceEventAction action, string name, string videoSourceId, string deviceId)
        {
            Action = action;
            Name = name;
            VideoSourceId = videoSourceId;
            DeviceId = deviceId;
        }

        public VideoSourceEventAction Action { get; }

        public string Name { get; }

        public string VideoSourceId { get; }

        public string DeviceId { get; }

        /// <summary>
        /// Formats as, for example, "DeviceId=d1, VideoSourceId=v1, Name=Cam, Action=Added.",
        /// ending with a period.
        /// </summary>
        public override string ToString() => $"{nameof(DeviceId)}={DeviceId}, {nameof(VideoSourceId)}={VideoSourceId}, {nameof(Name)}={Name}, {nameof(Action)}={Action}.";
    }
}
