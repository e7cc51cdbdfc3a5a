/*
 * Deployment agent calls: SetProxyAsync reports a bool, while RegisterAgentAsync returns a
 * ServiceResponse pairing DeploymentAgentInfo with a DeviceAgentResponseError type.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;

namespace CameraCompanion.SetupWizard.Onboarding.Private.DeploymentAgent
{
    interface IDeploymentAgentClient
    {
        Task<bool> SetProxyAsync(OnboardingDevice device, string proxy, CancellationToken ct);
        Task<ServiceResponse<DeploymentAgentInfo, DeviceAgentResponseError>> RegisterAgentAsync(Device device, string name, CancellationToken ct);
    }
}
