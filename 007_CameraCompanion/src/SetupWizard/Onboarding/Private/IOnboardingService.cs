/*
 * Onboarding lifecycle: onboarding an OnboardingDevice yields NorraRiaDeviceInfo, while reverting
 * on a Device and removal by SerialNumber each return a bool; all cancellable.
 */
using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.NorraRia.Devices;
using Common;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    interface IOnboardingService
    {
        Task<NorraRiaDeviceInfo> OnboardDeviceAsync(OnboardingDevice onboardingDevice, CancellationToken ct);
        Task<bool> RevertOnboardingAsync(Device device, CancellationToken ct);
        Task<bool> RemoveDeviceFromConnectAsync(SerialNumber serialNumber, CancellationToken ct);
    }
}
