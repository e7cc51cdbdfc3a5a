/*
 * Builds one Request per agent call, including setting default credentials and setting credentials
 * for a single device identified by its MAC.
 */
using NorraRia.Common;

namespace NorraRia.Communication.CommunicationAgents.Private
{
    internal interface IAgentRequestBuilder
    {
        Request BuildClaimAgentRequest(string organization, string agentToken, string folderId);

        Request BuildSetDefaultCredentialsRequest(string agentToken, CredentialsDto credentials);

        Request BuildRemoveAgentRequest(string agentId);

        Request BuildSetDeviceCredentialsRequest(string agentId, string deviceMac, CredentialsDto credentialsDto);

        Request BuildGetAllAgentsInFolderRequest(string folderId);
    }
}
