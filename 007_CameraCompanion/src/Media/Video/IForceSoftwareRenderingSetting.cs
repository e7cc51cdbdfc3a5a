using Common.Settings;

namespace CameraCompanion.Media.Video
{
    internal interface IForceSoftwareRenderingSetting : IReadWriteSetting<bool>
    {
    }
}
