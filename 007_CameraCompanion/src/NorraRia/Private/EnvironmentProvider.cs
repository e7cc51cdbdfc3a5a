/*
 * Reads addresses and the environment name on demand rather than at construction. Every address
 * property goes back to the addresses setting's Value on each access, so it returns whatever that
 * Value holds at that moment. ConnectEnvironment asks the environment string provider on every
 * read.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::NorraRia;

    /// <summary>
    /// The cloud service addresses the NorraRia clients call, as the NorraRiaAddresses application
    /// setting gives them, and the environment name from the environment setting.
    /// </summary>
    internal class EnvironmentProvider : IEnvironmentProvider
    {
        private readonly INorraRiaAddressesSetting norraRiaAddressesSetting;
        private readonly INorraRiaEnvironmentStringProvider norraRiaEnvironmentStringProvider;

        public EnvironmentProvider(INorraRiaAddressesSetting norraRiaAddressesSetting, INorraRiaEnvironmentStringProvider norraRiaEnvironmentStringProvider)
        {
            this.norraRiaAddressesSetting = norraRiaAddressesSetting;
            this.norraRiaEnvironmentStringProvider = norraRiaEnvironmentStringProvider;
        }

        /// <summary>
        /// A format string rather than a finished address; this class passes it on unformatted.
        /// </summary>
        public string BaseAddressFormat => this.norraRiaAddressesSetting.Value.BaseAddressFormat;

        public string VapixServiceAddress => this.norraRiaAddressesSetting.Value.VapixServiceAddress;

        public string WebRtcServiceAddress => this.norraRiaAddressesSetting.Value.WebRtcServiceAddress;

        public string CompanionStorageServiceAddress => this.norraRiaAddressesSetting.Value.CompanionStorageServiceAddress;

        public string InDeviceDiagnosticsServiceAddress => this.norraRiaAddressesSetting.Value.InDeviceDiagnosticsServiceAddress;

        public string VmsApiAddress => this.norraRiaAddressesSetting.Value.VmsApiAddress;

        public string ConnectEnvironment => this.norraRiaEnvironmentStringProvider.GetEnvironmentString();

        public string TokenizerServiceAddress => this.norraRiaAddressesSetting.Value.TokenizerServiceAddress;
    }
}
