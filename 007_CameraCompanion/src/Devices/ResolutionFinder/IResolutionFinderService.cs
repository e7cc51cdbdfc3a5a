/*
 * Tries to get a device's privacy mask resolution as a string, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Devices.ResolutionFinder
{
    public interface IResolutionFinderService
    {
        Task<string> TryGetPrivacyMaskResolutionAsync(Device device, CancellationToken ct);
    }
}
