using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application flag for the extended event list features.
    /// </summary>
    internal interface IShowExtendedEventListFeaturesSetting : IReadWriteSetting<bool>
    {
    }
}
