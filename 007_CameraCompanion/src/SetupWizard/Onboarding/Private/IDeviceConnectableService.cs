/*
 * Cancellable wait for a Device of a given ProductType to become connectable; the bool gives the
 * outcome.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.SetupWizard.Onboarding.Private
{
    interface IDeviceConnectableService
    {
        Task<bool> WaitForConnectionAsync(Device device, ProductType productType, CancellationToken ct);
    }
}
