/*
 * Exposes the communication agent client as three operations: claiming an agent for a device,
 * removing an agent, and listing the agents in a folder. A claim has two steps. The client call
 * starts a job identified by a correlation id, then the job awaiter waits up to the fixed timeout
 * for it. Only a Completed job yields an agent, built from the claim response data. Telemetry is
 * sent before the claim, on a claim error, and after the wait. Failures are returned as a failed
 * response, false or null.
 */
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
using ICommunicationAgentClient = NorraRia.Communication.CommunicationAgents.ICommunicationAgentClient;

namespace CameraCompanion.NorraRia.Communication.Private;

internal sealed class CommunicationAgentService : ICommunicationAgentService
{
    private readonly ICommunicationAgentClient communicationAgentClient;
    private readonly IJobAwaiter jobAwaiter;
    /// <summary>
    /// 240 seconds, so a single ClaimAgentAsync call can block for up to four minutes in the wait
    /// step.
    /// </summary>
    private readonly TimeSpan waitForAgentClaimTimeout = TimeSpan.FromSeconds(240);

    public CommunicationAgentService(ICommunicationAgentClient communicationAgentClient, IJobAwaiter jobAwaiter)
    {
        this.communicationAgentClient = communicationAgentClient;
        this.jobAwaiter = jobAwaiter;
    }

    public async Task<ServiceResponse<CommunicationAgent>> ClaimAgentAsync(Device device, string communicationAgentToken, string folderId, string organizationId, CancellationToken ct)
    {
        Parameter.RequiresNotNull(device);
        Parameter.RequiresNotNullOrWhiteSpace(communicationAgentToken);
        Parameter.RequiresNotNullOrWhiteSpace(folderId);
        Parameter.RequiresNotNullOrWhiteSpace(organizationId);

        // Sent before the network call, so every attempt is recorded, including ones that later
        // fail.
        TelemetryHelper.SendClaimAgentUsageTelemetry(device.SerialNumber, communicationAgentToken, folderId, organizationId);
        var response = await communicationAgentClient.ClaimAgentAsync(communicationAgentToken, folderId, organizationId, ct);
        if (response.HasError)
        {
            TelemetryHelper.SendClaimAgentErrorTelemetry(device.SerialNumber, communicationAgentToken, folderId, organizationId, response);
            var logString = $"Failed to claim NorraRia Deployment Agent for device {device}.";
            Log.Warn($"{logString} Status: {response.Status}.");
            return ServiceResponse<CommunicationAgent>.FailedResponse;
        }

        // Without a correlation id there is nothing to wait on; this path returns failure with no
        // log or telemetry.
        if (!response.TryGetCorrelationId(out var correlationId))
        {
            return ServiceResponse<CommunicationAgent>.FailedResponse;
        }

        var result = await jobAwaiter.WaitAsync(correlationId, waitForAgentClaimTimeout);
        // The telemetry carries the wait outcome and the correlation id for every result,
        // including timeouts.
        TelemetryHelper.SendWaitForClaimedAgentTelemetry(device.SerialNumber, communicationAgentToken, folderId, organizationId, result, correlationId);

        switch (result)
        {
            case JobCompletionStatus.Completed:
                // The agent comes from the original claim response, not from the job result, so
                // its network status is always Unknown.
                return new ServiceResponse<CommunicationAgent>(ConvertFromDtoToCommunicationAgent(response.Data));
            case JobCompletionStatus.Failed:
                Log.Warn($"Waiting for agent claim to complete failed for {device}. CorrelationId: {correlationId}");
                return ServiceResponse<CommunicationAgent>.FailedResponse;
            case JobCompletionStatus.TimedOut:
                Log.Warn($"Waiting for agent claim to complete timed out for {device}. CorrelationId: {correlationId}");
                return ServiceResponse<CommunicationAgent>.FailedResponse;
            // Any other completion status is treated as failure without logging.
            default:
                return ServiceResponse<CommunicationAgent>.FailedResponse;
        }
    }

    public async Task<bool> RemoveAgentAsync(string agentId, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(agentId);

        var response = await communicationAgentClient.RemoveAgentAsync(agentId, ct);
        if (response.HasError)
        {
            Log.Warn($"Failed to remove communication agent {agentId}. Status: {response.Status}.");
        }
        // True only when the client reported no error; failures are logged but not thrown.
        return !response.HasError;
    }

    public async Task<IImmutableList<CommunicationAgent>> GetAllAgentsInFolderAsync(string folderId, CancellationToken ct)
    {
        Parameter.RequiresNotNullOrWhiteSpace(folderId);

        var response = await communicationAgentClient.GetAllAgentsInFolderAsync(folderId, ct);
        if (response.HasError)
        {
            Log.Warn($"Failed to get all communication agents in {folderId}. Status: {response.Status}.");
            // Returns null on error, while a folder with no agents gives an empty list, so callers
            // must check for null.
            return null;
        }

        return ConvertFromAgentInfoDtosToCommunicationAgents(response.Data);
    }

    private static IImmutableList<CommunicationAgent> ConvertFromAgentInfoDtosToCommunicationAgents(IEnumerable<AgentInfoDto> responseData)
    {
        // ToImmutableArray builds the whole list at once, so each DTO is converted exactly once.
        return responseData.Select(ConvertFromAgentInfoDtoToCommunicationAgent).ToImmutableArray();
    }

    private static CommunicationAgent ConvertFromAgentInfoDtoToCommunicationAgent(AgentInfoDto responseData)
    {
        return new CommunicationAgent(responseData.Id, responseData.Name, responseData.NetworkStatus);
    }

    private static CommunicationAgent ConvertFromDtoToCommunicationAgent(AgentClaimDto responseData)
    {
        // The claim DTO supplies no network status, so Unknown is used until the agent is read
        // again through the folder listing.
        return new CommunicationAgent(responseData.Id, responseData.Name, global::NorraRia.Common.NetworkStatus.Unknown);
    }
}
