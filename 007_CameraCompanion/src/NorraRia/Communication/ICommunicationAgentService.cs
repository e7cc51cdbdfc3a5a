using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using NorraRia.Communication.CommunicationAgents;
using CameraCompanion.NorraRia.Events;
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
