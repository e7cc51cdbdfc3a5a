using Common.Settings;
using CameraCompanion.NorraRia.Private;

namespace CameraCompanion.NorraRia
{
    /// <summary>
    /// The addresses of the cloud service.
    /// </summary>
    internal interface INorraRiaAddressesSetting : IReadSetting<NorraRiaAddresses>
    {
    }
}
