/*
 * Configures stream profiles asynchronously: it installs missing default profiles from the given
 * profile parameters, or removes a camera's profiles from its device; both calls can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Media.StreamProfiles
{
    internal interface IStreamProfilesConfigurationService
    {
        Task InstallMissingDefaultProfilesAsync(StreamProfileParameters streamProfileParameters, CancellationToken ct);

        Task RemoveStreamProfilesAsync(Device device, Camera camera, CancellationToken ct);
    }
}
