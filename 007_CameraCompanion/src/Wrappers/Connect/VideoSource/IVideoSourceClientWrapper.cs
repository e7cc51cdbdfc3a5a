/*
 * Manages video sources grouped under a ResourceGroupArn. Create-or-update and update take
 * parameter objects, deletion takes the group ARN with a DeviceId, and listing returns
 * VideoSourceModels inside a ServiceResponse. Writes and deletes return a bool.
 */
namespace CameraCompanion.Wrappers.Connect.VideoSource
{
    using global::NorraRia;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.VideoSources;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IVideoSourceClientWrapper
    {
        Task<bool> CreateOrUpdateVideoSourceAsync(CreateVideoSourceParameters parameters, CancellationToken ct);
        Task<bool> DeleteVideoSourcesAsync(ResourceGroupArn arn, DeviceId deviceId, CancellationToken ct);
        Task<ServiceResponse<IImmutableList<VideoSourceModel>>> GetVideoSourcesForResourceGroupAsync(ResourceGroupArn arn, CancellationToken ct);
        Task<bool> UpdateVideoSourceAsync(UpdateVideoSourceParameters parameters, CancellationToken ct);
    }
}
