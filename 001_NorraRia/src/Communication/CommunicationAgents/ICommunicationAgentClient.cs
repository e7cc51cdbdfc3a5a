/*
 * Agent operations: claiming an agent by token into a folder of an organization, removing an agent
 * by id, and listing all agents in a folder.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Communication.CommunicationAgents
{
    public interface ICommunicationAgentClient
    {
        Task<Response<AgentClaimDto>> ClaimAgentAsync(string agentToken, string folderId, string organization, CancellationToken ct);

        Task<Response> RemoveAgentAsync(string agentId, CancellationToken ct);
        
        Task<Response<IReadOnlyList<AgentInfoDto>>> GetAllAgentsInFolderAsync(string folderId, CancellationToken ct);
        
    }
}
