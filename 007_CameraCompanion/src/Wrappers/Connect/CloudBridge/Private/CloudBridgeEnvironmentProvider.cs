/*
 * Maps the configured environment setting to the environment name sent to the cloud bridge. "prod"
 * and "beta" pass through unchanged, "stage" is sent as "beta", and every other value becomes
 * "dev".
 */
using CameraCompanion.Settings;

namespace CameraCompanion.Wrappers.Connect.CloudBridge.Private
{
    internal class CloudBridgeEnvironmentProvider : ICloudBridgeEnvironmentProvider
    {
        public CloudBridgeEnvironmentProvider(INorraRiaEnvironmentSetting norraRiaEnvironmentSetting)
        {
            this.norraRiaEnvironmentSetting = norraRiaEnvironmentSetting;
        }

        /// <summary>
        /// A string switch compares exactly and is case-sensitive, so "Prod" falls to the default
        /// and yields "dev". A null setting value also reaches the default.
        /// </summary>
        public string GetEnvironment()
        {
            switch (norraRiaEnvironmentSetting.Value)
            {
                case ProdEnvironmentIdentifier:
                    return ProdEnvironmentIdentifier;
                case BetaEnvironmentIdentifier:
                    return BetaEnvironmentIdentifier;
                case StageEnvironmentIdentifier:
                    return BetaEnvironmentIdentifier;
                default:
                    return DevelopmentEnvironmentIdentifier;
            }
        }

        private const string ProdEnvironmentIdentifier = "prod";
        private const string BetaEnvironmentIdentifier = "beta";
        private const string StageEnvironmentIdentifier = "stage";
        private const string DevelopmentEnvironmentIdentifier = "dev";
        private readonly INorraRiaEnvironmentSetting norraRiaEnvironmentSetting;
    }
}
