/*
 * Application-wide integer light level, handed to the ApplicationSetting<int> base as 90.
 */
using CameraCompanion.LiveView.Light.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class LightLevel : ApplicationSetting<int>, ILightLevelSetting
    {
        public LightLevel() : base(90)
        {
        }
    }
}
