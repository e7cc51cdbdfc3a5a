using Common.Settings;

namespace CameraCompanion.EventList
{
    internal interface IShowExtendedEventListFeaturesSetting : IReadWriteSetting<bool>
    {
    }
}
