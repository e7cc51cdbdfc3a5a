using CameraCompanion.NorraRia.Standalone.Private;
using Common.Settings;

namespace CameraCompanion.NorraRia.Standalone
{
    /// <summary>
    /// Implemented by LocalServicesConfigurationSetting.
    /// </summary>
    internal interface ILocalServicesConfigurationSetting : IReadSetting<LocalServicesConfiguration>
    {
    }
}
