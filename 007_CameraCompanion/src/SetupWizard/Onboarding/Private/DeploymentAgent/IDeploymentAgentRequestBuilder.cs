/*
 * Builds Request objects for a Device's deployment agent: reading or writing its proxy, and
 * registering under a name.
 */
using CameraCompanion.Devices;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    interface IDeploymentAgentRequestBuilder
    {
        Request GetProxyRequest(Device device);
        Request SetProxyRequest(Device device, string proxy);
        Request SetRegistrationRequest(Device device, string name);
    }
}
