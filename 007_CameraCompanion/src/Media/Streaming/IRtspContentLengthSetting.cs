using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// A read-only integer setting holding the RTSP content length used by streaming.
    /// </summary>
    internal interface IRtspContentLengthSetting : IReadSetting<int>
    {
    }
}
