using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user choice to show video in thumbnails.
    /// </summary>
    internal interface IShowVideoInThumbnailsSetting : IReadWriteSetting<bool>
    {
    }
}
