/*
 * Application-wide flag for showing extended event list features. It starts as false.
 */
using CameraCompanion.EventList;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ShowExtendedEventListFeaturesSetting : ApplicationSetting<bool>,
        IShowExtendedEventListFeaturesSetting
    {
        public ShowExtendedEventListFeaturesSetting() : base(false)
        {
        }
    }
}
