using Common.Settings;
using CameraCompanion.NorraRia.Standalone.Private;

namespace CameraCompanion.NorraRia.Standalone
{
    /// <summary>
    /// The addresses of the local services and the devices of the standalone agent.
    /// </summary>
    internal interface ILocalServicesConfigurationSetting : IReadSetting<LocalServicesConfiguration>
    {
    }
}
