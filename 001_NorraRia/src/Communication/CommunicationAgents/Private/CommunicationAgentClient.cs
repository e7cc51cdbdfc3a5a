/*
 * Exposes asynchronous calls for claiming, removing and listing communication agents. Each method
 * validates its string arguments and asks the request builder for a Request. It then passes that
 * request, with the status code it expects, to the authorized HTTP client. The client's task is
 * returned unawaited, so its Response carries the outcome.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using NorraRia.Common;
using NorraRia.Common.Net;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace NorraRia.Communication.CommunicationAgents.Private
{
    internal class CommunicationAgentClient : ICommunicationAgentClient
    {
        private readonly IConnectAuthorizedHttpClient connectAuthorizedHttpClient;
        private readonly IAgentRequestBuilder requestBuilder;

        public CommunicationAgentClient(IConnectAuthorizedHttpClient connectAuthorizedHttpClient, IAgentRequestBuilder requestBuilder)
        {
            this.connectAuthorizedHttpClient = connectAuthorizedHttpClient;
            this.requestBuilder = requestBuilder;
        }

        public Task<Response<AgentClaimDto>> ClaimAgentAsync(string agentToken, string folderId, string organizationId, System.Threading.CancellationToken ct)
        {
            // Null, empty or whitespace-only arguments are rejected here, before any request is
            // built. Note that the builder takes the organization id first.
            Parameter.RequiresNotNullOrWhiteSpace(agentToken);
            Parameter.RequiresNotNullOrWhiteSpace(folderId);
            Parameter.RequiresNotNullOrWhiteSpace(organizationId);

            Request request = requestBuilder.BuildClaimAgentRequest(organizationId, agentToken, folderId);
            // A claim expects 202 Accepted. How a different status is reported is left to the HTTP
            // client's Response.
            return connectAuthorizedHttpClient.SendAsync<AgentClaimDto>(request, HttpStatusCode.Accepted, ct);
        }

        public Task<Response> RemoveAgentAsync(string agentId, System.Threading.CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(agentId);

            Request request = requestBuilder.BuildRemoveAgentRequest(agentId);
            // Removal expects 204 No Content and uses the untyped SendAsync, so no body is
            // deserialized.
            return connectAuthorizedHttpClient.SendAsync(request, HttpStatusCode.NoContent, ct);
        }

        public Task<Response<IReadOnlyList<AgentInfoDto>>> GetAllAgentsInFolderAsync(string folderId, System.Threading.CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId);

            Request request = requestBuilder.BuildGetAllAgentsInFolderRequest(folderId);
            // Listing expects 200 OK and deserializes the body as a read-only list of agent
            // descriptions.
            return connectAuthorizedHttpClient.SendAsync<IReadOnlyList<AgentInfoDto>>(request, HttpStatusCode.OK, ct);
        }
    }
}
