/*
 * Provides the discovery options as an application read-only setting whose value is a freshly
 * constructed default DiscoveryOptionsSettings.
 */
namespace CameraCompanion.Settings
{
    using CameraCompanion.SetupWizard.Discovery.Private;
    using global::Common.Settings;

    internal class DiscoveryOptions : ApplicationReadOnlySetting<DiscoveryOptionsSettings>, IDiscoveryOptionsSettings
    {
        public DiscoveryOptions() : base(new DiscoveryOptionsSettings())
        {
        }
    }
}
