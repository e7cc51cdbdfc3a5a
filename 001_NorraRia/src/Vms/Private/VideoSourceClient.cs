/*
 * Creates, reads, updates and deletes video sources in a resource group over the VMS GraphQL API.
 * Each method gets a request from IVmsRequestBuilder, sends it through IVmsClient as a query or a
 * mutation, and maps the typed payload into a GraphQLServiceResponse. A response can come back
 * without data, so each method checks the payload before using it. Exceptions that pass the
 * IsNotFatal filter are logged as warnings and returned as FailedResponse instead of reaching the
 * caller; exceptions the filter rejects propagate.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using NorraRia.Vms.GraphQL;

namespace NorraRia.Vms.Private
{
    internal class VideoSourceClient : IVideoSourceClient
    {
        private readonly IVmsClient vmsClient;
        private readonly IVmsRequestBuilder vmsRequestBuilder;

        public VideoSourceClient(IVmsClient vmsClient, IVmsRequestBuilder vmsRequestBuilder)
        {
            this.vmsClient = vmsClient;
            this.vmsRequestBuilder = vmsRequestBuilder;
        }

        /// <summary>
        /// Returns the server's success flag together with the new id. Data and CreateVideoSource
        /// are read without null checks, so a response with no payload throws, and the catch filter
        /// decides whether that becomes FailedResponse with a null Result.
        /// </summary>
        public async Task<GraphQLServiceResponse<GraphQL.VideoSource.VideoSourceIdDto>> CreateVideoSourceAsync(ResourceGroupArn arn,
            GraphQL.VideoSource.Inputs.CreateVideoSourceInputDto videoSourceDto, CancellationToken ct)
        {
            try
            {
                var videoSourceRequest = vmsRequestBuilder.BuildCreateVideoSourceRequest(arn, videoSourceDto);
                var response = await vmsClient.SendMutationAsync<GraphQL.VideoSource.Responses.CreateVideoSourceResponseDto>(videoSourceRequest, ct);
                var idDto = new GraphQL.VideoSource.VideoSourceIdDto(response.Data.CreateVideoSource.Id);
                return new GraphQLServiceResponse<GraphQL.VideoSource.VideoSourceIdDto>(response.Data.CreateVideoSource.Success, idDto);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Logs the device id taken from the input, since no video source id exists yet.
                Log.Warn($"Error when creating video source for {videoSourceDto.DeviceId}. Exception: {ex}");
                return GraphQLServiceResponse<GraphQL.VideoSource.VideoSourceIdDto>.FailedResponse;
            }
        }

        /// <summary>
        /// Tells a missing list apart from an empty one. A null Data, Device or VideoSources gives
        /// FailedResponse, while an empty list gives success with zero items. For example, a device
        /// with two video sources yields Success true and a two-element immutable array in the
        /// order the server sent them.
        /// </summary>
        public async Task<GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>> GetVideoSourcesAsync(ResourceGroupArn arn, string deviceId, CancellationToken ct)
        {
            try
            {
                var videoSourceRequest = vmsRequestBuilder.BuildGetVideoSourcesForADeviceRequest(arn, deviceId);
                var response = await vmsClient.SendQueryAsync<GraphQL.VideoSource.Responses.GetVideoSourcesForDeviceResponseDto>(videoSourceRequest, ct);
                if (response.Data?.Device?.VideoSources == null)
                {
                    Log.Warn($"Error when getting video sources for {deviceId}. No data.");
                    return GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>.FailedResponse;
                }
                
                // The null check above guarantees this chain resolves. ToImmutableArray copies the
                // items, so callers get a fixed snapshot.
                return new GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>(true, response.Data.Device?.VideoSources?.ToImmutableArray());
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error when getting video sources for {deviceId}. Exception: {ex}");
                return GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>.FailedResponse;
            }
        }

        /// <summary>
        /// Flattens the connection, so edges [{node: A}, {node: B}] become [A, B]. The query passes
        /// no paging arguments, so the result holds only what one response returns. A null Data,
        /// VideoSources or Edges gives FailedResponse, while an empty edge list gives success with
        /// no items.
        /// </summary>
        public async Task<GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>> GetAllVideoSourcesForResourceGroupAsync(ResourceGroupArn arn, CancellationToken ct) 
        {
            try
            {
                var videoSourceRequest = vmsRequestBuilder.BuildGetAllVideoSourcesForResourceGroupRequest(arn);
                var response = await vmsClient.SendQueryAsync<GraphQL.VideoSource.Responses.ListVideoSourcesResponseDto>(videoSourceRequest, ct);
                if (response.Data?.VideoSources?.Edges == null)
                {
                    Log.Warn($"Error when getting all video sources for ARN {arn}. No data.");
                    return GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>.FailedResponse;
                }

                // An edge whose node is null adds a null entry to the list rather than being
                // skipped.
                return new GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>(true, response.Data.VideoSources?.Edges
                    .Select(e => e.Node)?.ToImmutableArray());
            }
            catch(Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn($"Error when getting all video sources for ARN {arn}. Exception: {ex}");
                return GraphQLServiceResponse<IImmutableList<GraphQL.VideoSource.VideoSourceDto>>.FailedResponse;
            }
        }

        /// <summary>
        /// A missing Data or payload collapses to false through the null-conditional chain, so the
        /// delete reports failure without throwing. Only exceptions from building or sending the
        /// request reach the catch.
        /// </summary>
        public async Task<GraphQLServiceResponse> DeleteVideoSourceAsync(ResourceGroupArn arn, string videoSourceId, CancellationToken ct)
        {
            try
            {
                var videoSourceRequest = vmsRequestBuilder.BuildDeleteVideoSourceRequest(arn, videoSourceId);
                var response = await vmsClient.SendMutationAsync<GraphQL.VideoSource.Responses.DeleteVideoSourceResponseDto>(videoSourceRequest, ct);
                return new GraphQLServiceResponse(response.Data?.DeleteVideoSource?.Success ?? false);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error when deleting video source {videoSourceId}. Exception: {ex}");
                return GraphQLServiceResponse.FailedResponse;
            }
        }

        /// <summary>
        /// Works the same way as delete. videoSourceId picks the target and the input carries the
        /// new values, and a missing payload reads as Success false.
        /// </summary>
        public async Task<GraphQLServiceResponse> UpdateVideoSourceAsync(ResourceGroupArn arn, string videoSourceId, GraphQL.VideoSource.Inputs.UpdateVideoSourceInputDto videoSourceDto, CancellationToken ct)
        {
            try
            {
                var videoSourceRequest = vmsRequestBuilder.BuildUpdateVideoSourceRequest(arn, videoSourceId, videoSourceDto);
                var response = await vmsClient.SendMutationAsync<GraphQL.VideoSource.Responses.UpdateVideoSourceResponseDto>(videoSourceRequest, ct);
                return new GraphQLServiceResponse(response.Data?.UpdateVideoSource?.Success ?? false);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Error when updating video source with id {videoSourceId}. Exception: {ex}");
                return GraphQLServiceResponse.FailedResponse;
            }
        }
    }
}
