using Common.Settings;

namespace CameraCompanion.LiveView.Light.Private
{
    internal interface ILightLevelSetting : IReadWriteSetting<int>
    {
    }
}
