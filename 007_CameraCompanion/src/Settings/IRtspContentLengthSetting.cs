using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Read-only RTSP content length.
    /// </summary>
    internal interface IRtspContentLengthSetting : IReadSetting<int>
    {
    }
}
