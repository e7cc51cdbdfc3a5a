using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    /// <summary>
    /// A media frame filter that discards audio frames.
    /// </summary>
    internal interface IAudioDiscarder : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Frames that are not audio are written on to Output.
        /// </summary>
        IWriteFilter<MediaFrame> Output { get; set; }
    }
}
