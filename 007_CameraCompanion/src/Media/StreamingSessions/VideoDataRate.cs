namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// The data rate measured for one video.
    /// </summary>
    public class VideoDataRate
    {
        public VideoDataRate(VideoId videoId, double dataRate)
        {
            this.VideoId = videoId;
            this.DataRate = dataRate;
        }

        public VideoId VideoId { get; }

        public double DataRate { get; }
    }
}
