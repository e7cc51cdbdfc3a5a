using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;

namespace CameraCompanion.NorraRia.Communication
{
    internal interface ICommunicationAgentService
    {
        Task<ServiceResponse<CommunicationAgent>> ClaimAgentAsync(Device device, string communicationAgentToken, string folderId, string organizationId, CancellationToken ct);

        Task<bool> RemoveAgentAsync(string agentId, CancellationToken ct);

        Task<IImmutableList<CommunicationAgent>> GetAllAgentsInFolderAsync(string folderId, CancellationToken ct);
    }
}
