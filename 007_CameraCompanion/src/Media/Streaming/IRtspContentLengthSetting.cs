using Common.Settings;

namespace CameraCompanion.Media.Streaming
{
    internal interface IRtspContentLengthSetting : IReadSetting<int>
    {
    }
}
