/*
 * Carries out cloud storage operations for a device. Each method checks its string arguments, asks
 * the request builder for a request and sends it through the authorized HTTP client, which takes
 * care of access tokens. Reads expect 200 OK and are parsed into the matching DTO. Activate and
 * deactivate expect 202 Accepted and return an unparsed Response. The methods are not async and
 * return the inner client's task directly, so a failed argument check is thrown from the call
 * itself rather than through the returned task.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;

namespace NorraRia.CloudStorage.Private
{
  internal class CloudStorageClient : ICloudStorageClient
  {
    private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
    private readonly ICloudStorageRequestBuilder cloudStorageRequestBuilder;

    public CloudStorageClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, ICloudStorageRequestBuilder cloudStorageRequestBuilder)
    {
      this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
      this.cloudStorageRequestBuilder = cloudStorageRequestBuilder;
    }

    /// <summary>
    /// Status covers the whole device, so no action rule name is taken.
    /// </summary>
    public Task<Response<CloudStorageStatusDto>> GetStatusAsync(string deviceId, CancellationToken ct)
    {
      Parameter.RequiresNotNullOrWhiteSpace(deviceId);
      var request = cloudStorageRequestBuilder.BuildGetStatusRequest(deviceId);
      return connectAuthorizedHttpClient.SendAsync<CloudStorageStatusDto>(request, HttpStatusCode.OK, ct);
    }

    public Task<Response> ActivateCloudStorageAsync(string deviceId, string actionRuleName, CancellationToken ct)
    {
      Parameter.RequiresNotNullOrWhiteSpace(deviceId);
      Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
      var request = cloudStorageRequestBuilder.BuildActivateCloudStorageRequest(deviceId, actionRuleName);
      return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct);
    }

    /// <summary>
    /// Unlike activation, only deviceId is checked here, and actionRuleName reaches the builder
    /// unchecked.
    /// </summary>
    public Task<Response> DeactivateCloudStorageAsync(string deviceId, string actionRuleName, CancellationToken ct)
    {
      Parameter.RequiresNotNullOrWhiteSpace(deviceId);
      var request = cloudStorageRequestBuilder.BuildDeactivateCloudStorageRequest(deviceId, actionRuleName);
      return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.Accepted, ct);
    }

    /// <summary>
    /// Count and earliest-time requests use the same device and rule path as activation, with a
    /// suffix added by the builder.
    /// </summary>
    public Task<Response<CloudStorageRecordingsCountDto>> GetRecordingsCountAsync(string deviceId, string actionRuleName, CancellationToken ct)
    {
      Parameter.RequiresNotNullOrWhiteSpace(deviceId);
      Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
      var request = cloudStorageRequestBuilder.BuildGetRecordingsCountRequest(deviceId, actionRuleName);
      return connectAuthorizedHttpClient.SendAsync<CloudStorageRecordingsCountDto>(request, HttpStatusCode.OK, ct);
    }
    
    public Task<Response<CloudStorageEarliestRecordingDto>> GetEarliestRecordingAsync(string deviceId, string actionRuleName, CancellationToken ct)
    {
      Parameter.RequiresNotNullOrWhiteSpace(deviceId);
      Parameter.RequiresNotNullOrWhiteSpace(actionRuleName);
      var request = cloudStorageRequestBuilder.BuildGetEarliestRecordingRequest(deviceId, actionRuleName);
      return connectAuthorizedHttpClient.SendAsync<CloudStorageEarliestRecordingDto>(request, HttpStatusCode.OK, ct);
    }
  }
}
