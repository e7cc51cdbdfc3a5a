using Telvonex.MediaStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    /// <summary>
    /// This filter keeps track of the data rate running through it.
    /// </summary>
    internal interface IDataRateFilter : IWriteFilter<MediaFrame>
    {
        /// <summary>
        /// Frames are passed on to Output after their size has been counted.
        /// </summary>
        IWriteFilter<MediaFrame> Output { get; set; }
    }
}
