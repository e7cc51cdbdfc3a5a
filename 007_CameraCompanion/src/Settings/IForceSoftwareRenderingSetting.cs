using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting that forces software rendering.
    /// </summary>
    internal interface IForceSoftwareRenderingSetting : IReadWriteSetting<bool>
    {
    }
}
