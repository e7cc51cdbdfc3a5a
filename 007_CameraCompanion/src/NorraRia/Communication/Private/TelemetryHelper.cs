/*
 * Builds telemetry payloads about claiming a communication agent and sends each one as a single
 * Track.Event. Each method starts from TrackData.Create, adds the serial number through
 * AnonymizeAndAddSerialNumber and then the agent token, folder id and organization id, and finally
 * adds its own fields. The claim attempt and the claim error share the
 * CommAgentClaimCommunicationAgent label, so only the Usage or Error category tells them apart.
 */
using NorraRia;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.Telemetry;
using Common;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.Communication.Private
{
    internal static class TelemetryHelper
    {
        internal static void SendClaimAgentUsageTelemetry(SerialNumber serialNumber, string communicationAgentToken, string folderId, string organizationId)
        {
            var trackData = TrackData.Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add("CommunicationAgentToken", communicationAgentToken)
                .Add("FolderId", folderId)
                .Add("OrganizationId", organizationId);

            Track.Event(TelemetryCategory.Usage, TelemetryLabel.CommAgentClaimCommunicationAgent, trackData);
        }

        internal static void SendWaitForClaimedAgentTelemetry(SerialNumber serialNumber, string communicationAgentToken, string folderId, string organizationId,
            JobCompletionStatus jobCompletionStatus, string correlationId)
        {
            var trackData = TrackData.Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add("CommunicationAgentToken", communicationAgentToken)
                .Add("FolderId", folderId)
                .Add("OrganizationId", organizationId)
                .Add("CorrelationId", correlationId)
                .Add("JobCompletionStatus", jobCompletionStatus.ToString());

            // Only a Completed status is reported under Usage; any other JobCompletionStatus value
            // is sent under Error with the same label, and the status text is kept in the payload
            // so the two cases stay distinguishable.
            Track.Event(jobCompletionStatus == JobCompletionStatus.Completed ? TelemetryCategory.Usage : TelemetryCategory.Error,
                TelemetryLabel.CommAgentWaitForClaimedAgent, trackData);
        }

        /// <summary>
        /// Adds the failed response's ErrorInfo, HasError flag and Status text to the identifiers,
        /// and always sends the event in the Error category.
        /// </summary>
        internal static void SendClaimAgentErrorTelemetry(SerialNumber serialNumber, string communicationAgentToken, string folderId, string organizationId, Response response)
        {
            var trackData = TrackData.Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .Add("CommunicationAgentToken", communicationAgentToken)
                .Add("FolderId", folderId)
                .Add("OrganizationId", organizationId)
                .Add("ErrorInfo", response.ErrorInfo)
                .Add("HasError", response.HasError)
                .Add("Status", response.Status.ToString());

            Track.Event(TelemetryCategory.Error, TelemetryLabel.CommAgentClaimCommunicationAgent, trackData);
        }
    }
}
