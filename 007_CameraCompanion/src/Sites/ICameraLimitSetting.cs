using Common.Settings;

namespace CameraCompanion.Sites
{
    /// <summary>
    /// The most cameras a site may hold.
    /// </summary>
    internal interface ICameraLimitSetting : IReadSetting<int>
    {
    }
}
