/*
 * Turns communication-agent operations into Request objects for the communication service, each
 * holding a URI, an HTTP method and a JSON body. Each method fills a path template through the
 * base class's BuildEncodedUri and serializes any payload with the injected serializer. The
 * request is only returned, never sent; CommunicationAgentClient passes it to the authorized HTTP
 * client. Calls without a payload pass an empty string as content.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using NorraRia.Common;
using NorraRia.Internal;
using Telvonex.Core.Logging;
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents.Private
{
    internal sealed class AgentRequestBuilder : ConnectRequestBuilderBase, IAgentRequestBuilder
    {
        private readonly IJsonSerializer jsonSerializer;

        public AgentRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer) : base(uriHelper, ConnectService.Communication)
        {
            this.jsonSerializer = jsonSerializer;
        }

        /// <summary>
        /// The organization id goes only into the path. The posted body wraps the agent token
        /// together with a reference to the target folder.
        /// </summary>
        public Request BuildClaimAgentRequest(string organizationId, string agentToken, string folderId)
        {
            Uri uri = BuildEncodedUri("/organizations/{0}/communicationagents/claim", organizationId);

            var claimDto = new TokenClaimDto(agentToken, new ReferenceDto(folderId));

            string claimDtoJson = jsonSerializer.SerializeObject(claimDto);

            return new Request(uri, HttpMethod.Post, claimDtoJson);
        }

        /// <summary>
        /// Here the agent token, not an agent id, fills the path segment, and the credentials
        /// object is posted as JSON as it is.
        /// </summary>
        public Request BuildSetDefaultCredentialsRequest(string agentToken, CredentialsDto credentials)
        {
            Uri uri = BuildEncodedUri("/communicationagents/{0}/credentials", agentToken);

            string credentialsJson = jsonSerializer.SerializeObject(credentials);

            return new Request(uri, HttpMethod.Post, credentialsJson);
        }

        public Request BuildRemoveAgentRequest(string agentId)
        {
            Uri uri = BuildEncodedUri("/communicationagents/{0}", agentId);
            return new Request(uri, HttpMethod.Delete, "");
        }

        public Request BuildSetDeviceCredentialsRequest(string agentId, string deviceMac, CredentialsDto credentialsDto)
        {
            // The agent id and the device MAC address are substituted by position, {0} then {1}.
            Uri uri = BuildEncodedUri("/communicationagents/{0}/devices/{1}/credentials", agentId, deviceMac);

            string credentialsJson = jsonSerializer.SerializeObject(credentialsDto);

            return new Request(uri, HttpMethod.Post, credentialsJson);
        }

        public Request BuildGetAllAgentsInFolderRequest(string folderId)
        {
            Uri uri = BuildEncodedUri("/folders/{0}/communicationagents", folderId);
            return new Request(uri, HttpMethod.Get, "");
        }
    }
}
