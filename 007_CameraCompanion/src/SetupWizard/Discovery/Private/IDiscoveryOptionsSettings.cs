using Common.Settings;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    /// <summary>
    /// The options of device discovery.
    /// </summary>
    internal interface IDiscoveryOptionsSettings : IReadSetting<DiscoveryOptionsSettings>
    {
    }
}
