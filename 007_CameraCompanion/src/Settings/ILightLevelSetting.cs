using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application setting for the light level.
    /// </summary>
    internal interface ILightLevelSetting : IReadWriteSetting<int>
    {
    }
}
