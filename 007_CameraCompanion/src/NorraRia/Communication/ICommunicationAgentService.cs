/*
 * Asynchronous contract for claiming, removing and listing communication agents; each call takes a
 * cancellation token so the caller can abandon it.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.NorraRia.Events;
using ICommunicationAgentClient = NorraRia.Communication.CommunicationAgents.ICommunicationAgentClient;
using NorraRia.Communication.CommunicationAgents;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Communication
{
    internal interface ICommunicationAgentService
    {
        /// <summary>
        /// Claims an agent for a device, using the given token, into a folder and organization; the
        /// agent comes back wrapped in a ServiceResponse.
        /// </summary>
        Task<ServiceResponse<CommunicationAgent>> ClaimAgentAsync(Device device, string communicationAgentToken, string folderId, string organizationId, CancellationToken ct);

        /// <summary>
        /// Removes the agent with this id; the bool reports the outcome.
        /// </summary>
        Task<bool> RemoveAgentAsync(string agentId, CancellationToken ct);

        /// <summary>
        /// Lists the agents of one folder as an immutable list.
        /// </summary>
        Task<IImmutableList<CommunicationAgent>> GetAllAgentsInFolderAsync(string folderId, CancellationToken ct);
    }
}
