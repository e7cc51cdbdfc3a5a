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
