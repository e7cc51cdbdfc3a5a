using Common.Settings;

namespace CameraCompanion.NorraRia.Private
{
    /// <summary>
    /// Read-only application setting; it defaults to an empty NorraRiaAddresses whose VmsApiStage is
    /// null.
    /// </summary>
    internal interface INorraRiaAddressesSetting : IReadSetting<NorraRiaAddresses>
    {
    }
}
