/*
 * Contract for video sources in the video management service, with every call scoped by a
 * ResourceGroupArn. Sources can be listed for the whole group or for one device. A source is
 * created from an input DTO, which yields the new id, updated by id from another DTO, and deleted
 * by id; update and delete return no data.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Vms.GraphQL;
using NorraRia.Vms.GraphQL.VideoSource;
using NorraRia.Vms.GraphQL.VideoSource.Inputs;

namespace NorraRia.Vms
{
    /// <summary>
    /// Video sources of a resource group in the video management service; failures come back as
    /// failed responses.
    /// </summary>
    public interface IVideoSourceClient
    {
        Task<GraphQLServiceResponse<VideoSourceIdDto>> CreateVideoSourceAsync(ResourceGroupArn arn, CreateVideoSourceInputDto videoSourceDto, CancellationToken ct);

        Task<GraphQLServiceResponse<IImmutableList<VideoSourceDto>>> GetVideoSourcesAsync(ResourceGroupArn arn, string deviceId, CancellationToken ct);

        Task<GraphQLServiceResponse<IImmutableList<VideoSourceDto>>> GetAllVideoSourcesForResourceGroupAsync(ResourceGroupArn arn, CancellationToken ct);

        Task<GraphQLServiceResponse> DeleteVideoSourceAsync(ResourceGroupArn arn, string videoSourceId, CancellationToken ct);

        Task<GraphQLServiceResponse> UpdateVideoSourceAsync(ResourceGroupArn arn, string videoSourceId, UpdateVideoSourceInputDto videoSourceDto, CancellationToken ct);
    }
}
