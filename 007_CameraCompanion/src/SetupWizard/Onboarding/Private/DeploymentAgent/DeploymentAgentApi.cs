/*
 * Relative endpoint paths that the request builder appends after the device host and agent port.
 */
namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    internal sealed class DeploymentAgentApi
    {
        public const string ProxyApi = "/api/proxy";
        public const string RegistrationApi = "/api/registration";
        public const string EnvironmentApi = "/api/environment";
    }
}
