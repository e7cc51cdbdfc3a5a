using System;
using CameraCompanion.Media.Streaming;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// A video a view asks the local streaming session for: which device and image, the identifier
    /// its requests carry, and where the stream's video information goes.
    /// </summary>
    public abstract class ConnectionPoint
    {
        protected ConnectionPoint(
            MediaServerInformation mediaServerInformation,
            Guid identifier,
            Action<VideoInformation> videoInfoAction)
        {
            this.MediaServerInformation = mediaServerInformation;
            this.Identifier = identifier;
            this.VideoInfoAction = videoInfoAction;
        }

        public MediaServerInformation MediaServerInformation { get; }

        public Guid Identifier { get; }

        public Action<VideoInformation> VideoInfoAction { get; }

        public override string ToString()
        {
            return $"{this.GetType().Name} {this.Identifier}";
        }
    }
}
