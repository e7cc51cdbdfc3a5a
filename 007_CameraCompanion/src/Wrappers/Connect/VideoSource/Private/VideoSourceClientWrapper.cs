/*
 * Wraps a video source client to create, update, list and delete video sources. Service responses
 * become either bool results or ServiceResponse values holding immutable lists of
 * VideoSourceModel. Creation falls back to an update when the create call is unsuccessful. Updates
 * and deletes first fetch the device's sources through GetVideoSourcesAsync and then act on the
 * ids they find. DTOs are mapped to models by VideoSourceDtoConverter, and the wrapper keeps no
 * state besides the injected client.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NorraRia;
using NorraRia.Vms;
using NorraRia.Vms.GraphQL.VideoSource.Inputs;
using NorraRia.Vms.GraphQL.VideoSource;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Devices.VideoSources;
using Telvonex.Core.Logging;
using Common.System;

namespace CameraCompanion.Wrappers.Connect.VideoSource.Private
{
    internal sealed class VideoSourceClientWrapper : IVideoSourceClientWrapper
    {
        /// <summary>
        /// Every remote call in this wrapper goes through this client.
        /// </summary>
        private readonly IVideoSourceClient videoSourceClient;

        public VideoSourceClientWrapper(IVideoSourceClient videoSourceClient)
        {
            this.videoSourceClient = videoSourceClient;
        }

        /// <summary>
        /// Any unsuccessful create response, whatever its cause, leads to an update of the existing
        /// source matched by device id and index. Returns true if either the create or the fallback
        /// update succeeds.
        /// </summary>
        public async Task<bool> CreateOrUpdateVideoSourceAsync(CreateVideoSourceParameters parameters, CancellationToken ct)
        {
            Log.Info($"Creating or updating video source for device id {parameters.DeviceId} where index is {parameters.Index} and arn is {parameters.Arn}.");

            // The DTO gets the ARN in string form through the Arn conversion, while the client
            // call below takes parameters.Arn unchanged.
            var createVideoSourceInputDto 
                = new CreateVideoSourceInputDto((string)(Arn)parameters.Arn, parameters.DeviceId, parameters.Name, parameters.Index);

            var response = await videoSourceClient.CreateVideoSourceAsync(parameters.Arn, createVideoSourceInputDto, ct);

            if (response.Success)
            {
                Log.Info($"The video source for device id {parameters.DeviceId} where index is {parameters.Index} was created successfully.");
                return true;
            }

            // The name is wrapped in an Optional so that ConvertToUpdateParameters applies it
            // through Or in place of the stored name.
            var updateResult = await UpdateVideoSourceAsync(new DeviceId(parameters.DeviceId), parameters.Index, parameters.Arn, Optional<string>.For(parameters.Name), ct);

            if (!updateResult.Item1)
            {
                Log.Warn($"Error when updated video source for device id {parameters.DeviceId} where index is {parameters.Index}.");
                return false;
            }

            Log.Info($"The video source for device id {parameters.DeviceId} where index is {parameters.Index} was updated successfully.");
            return true;
        }

        /// <summary>
        /// Returns false if the fetch fails or the device has no sources, so a device with nothing
        /// to delete reports failure. It also returns false when any single delete fails.
        /// </summary>
        public async Task<bool> DeleteVideoSourcesAsync(ResourceGroupArn arn, DeviceId deviceId, CancellationToken ct)
        {
            Log.Info($"Deleting video sources for device id {deviceId}.");

            var videoSources = await GetVideoSourcesAsync((string)deviceId, arn, ct);

            if (!videoSources.TryGetResult(out var availableVideoSources))
            {
                Log.Warn($"Error when getting video sources for device id {deviceId}.");
                return false;
            }

            if (availableVideoSources.Count == 0)
            {
                Log.Warn($"Got no video sources for device id {deviceId}.");
                return false;
            }

            // ToArray starts every delete before any is awaited, so the calls run concurrently.
            // For example, with three sources where one delete fails, the result is false even
            // though the other two are already removed.
            var tasks = availableVideoSources.Select(vs => videoSourceClient.DeleteVideoSourceAsync(arn, vs.Id, ct)).ToArray();
            
            var videoResponses = await Task.WhenAll(tasks);

            // WhenAll has already waited for all responses, so this check sees every outcome, not
            // just the first failure.
            if (videoResponses.Any(response => !(response.Success)))
            {
                Log.Warn($"Failed to delete some or all video source(s) for device id {deviceId}.");
                return false;
            }

            Log.Info($"The video sources for device id {deviceId} was deleted successfully.");

            return true;
        }

        /// <summary>
        /// Lists every source in the resource group rather than those of one device, and maps a
        /// failed response to FailedResponse.
        /// </summary>
        public async Task<ServiceResponse<IImmutableList<VideoSourceModel>>> GetVideoSourcesForResourceGroupAsync(ResourceGroupArn arn, CancellationToken ct)
        {
            Log.Info($"Getting video sources for arn: {arn}.");

            var response = await videoSourceClient.GetAllVideoSourcesForResourceGroupAsync(arn, ct);

            if (!response.Success)
            {
                Log.Warn($"Unable to get video sources for site id {arn}.");
                return ServiceResponse<IImmutableList<VideoSourceModel>>.FailedResponse;
            }

            Log.Info($"Video sources for arn {arn} was retrieved successfully.");

            return new ServiceResponse<IImmutableList<VideoSourceModel>>(response.Result.Select(VideoSourceDtoConverter.ConvertVideoSource).ToImmutableArray());
        }

        /// <summary>
        /// Public entry point that drops the model from the private overload's result and keeps
        /// only the success flag.
        /// </summary>
        public async Task<bool> UpdateVideoSourceAsync(UpdateVideoSourceParameters parameters, CancellationToken ct)
        {
            var result = await UpdateVideoSourceAsync(parameters.DeviceId, parameters.Index, parameters.Arn, parameters.Name, ct);
            return result.Item1;
        }

        /// <summary>
        /// On success the tuple holds the model as it was fetched before the update, not the
        /// updated state. On any failure it holds null.
        /// </summary>
        private async Task<ValueTuple<bool, VideoSourceModel>> UpdateVideoSourceAsync(
            DeviceId deviceId, 
            int index, 
            ResourceGroupArn arn,
            Optional<string> name, 
            CancellationToken ct)
        {
            Log.Info($"Updating video source for device id {deviceId} with index {index} with name {name.Value ?? "null"}");

            var videoSource = await GetVideoSourcesAsync((string)deviceId, arn, ct);

            if (!videoSource.TryGetResult(out var formerVideoSource))
            {
                Log.Warn($"Error when getting video sources for device id {deviceId} with index {index}.");
                return (false, null);
            }

            // SingleOrDefault throws if two sources share the same index. If none matches, the
            // method logs a warning and returns false.
            var item = formerVideoSource.SingleOrDefault(vs => vs.Index == index);
            if (item is null)
            {
                Log.Warn($"Unable to get video source from device {deviceId} and index {index}!");
                return (false, null) ;
            }

            var parameters = ConvertToUpdateParameters(item, name);
            var response = await videoSourceClient.UpdateVideoSourceAsync(arn, item.Id, parameters, ct);

            if (!response.Success)
            {
                Log.Warn($"Failed to update video source {item.Id} for device id {deviceId} with index {index}");
                return (false, null);
            }

            Log.Info($"The video source for device id {deviceId} where index is {index} was updated successfully.");

            return (true, item);
        }

        /// <summary>
        /// Shared lookup used by both update and delete. A failed client response is logged and
        /// becomes FailedResponse, which callers detect through TryGetResult.
        /// </summary>
        private async Task<ServiceResponse<IImmutableList<VideoSourceModel>>> GetVideoSourcesAsync(string deviceId, ResourceGroupArn arn, CancellationToken ct)
        {
            var response = await videoSourceClient.GetVideoSourcesAsync(arn, deviceId, ct);

            if (!response.Success)
            {
                Log.Warn($"Unable to get video sources for device id {deviceId}.");
                return ServiceResponse<IImmutableList<VideoSourceModel>>.FailedResponse;
            }

            return new ServiceResponse<IImmutableList<VideoSourceModel>>(response.Result.Select(VideoSourceDtoConverter.ConvertVideoSource).ToImmutableArray());
        }

        /// <summary>
        /// ARN, device id and index are copied from the existing source, so only the name can
        /// change. The stored name is kept when the optional has no value.
        /// </summary>
        private static UpdateVideoSourceInputDto ConvertToUpdateParameters(VideoSourceModel videoSource, Optional<string> name)
            => new UpdateVideoSourceInputDto(videoSource.Arn, videoSource.DeviceId, name.Or(videoSource.Name), videoSource.Index);
    }

    internal static class VideoSourceDtoConverter
    {
        /// <summary>
        /// Flattens the nested dto.Device.Id into the model's device id.
        /// </summary>
        public static VideoSourceModel ConvertVideoSource(VideoSourceDto dto)
            => new VideoSourceModel(dto.Id, dto.Arn, dto.Name, dto.Device.Id, dto.Index);
    }
}
