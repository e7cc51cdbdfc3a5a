/*
 * Supplies the configured environment string by reading the environment setting's Value on each
 * call. Nothing is cached here, so callers see whatever the setting returns at that moment.
 */
namespace CameraCompanion.NorraRia.Private
{
    using global::NorraRia;
    using CameraCompanion.Settings;
    using global::Common.Settings;

    internal class NorraRiaEnvironmentStringProvider : INorraRiaEnvironmentStringProvider
    {
        private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;
        public NorraRiaEnvironmentStringProvider(INorraRiaEnvironmentSetting norraRiaEnvironmentSetting)
        {
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
        }

        public string GetEnvironmentString()
        {
            return this.norraRiaEnvironmentSetting.Value;
        }
    }
}
