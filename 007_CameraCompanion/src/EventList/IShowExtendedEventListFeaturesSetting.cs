/*
 * A boolean setting that can be both read and written.
 */
using Common.Settings;

namespace CameraCompanion.EventList
{
    internal interface IShowExtendedEventListFeaturesSetting : IReadWriteSetting<bool>
    {
    }
}
