using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user site ID from the last sign-in.
    /// </summary>
    internal interface IPreviouslyUsedSiteIdSetting : IReadWriteSetting<string>
    {
    }
}
