/*
 * Composite-format path templates for agent calls; {1} in the device credentials path takes the
 * device MAC passed to the matching builder method.
 */
namespace NorraRia.Communication.CommunicationAgents.Private
{
    internal static class AgentApiConstants
    {
        internal const string ClaimAgentPath = "/organizations/{0}/communicationagents/claim";
        internal const string SetDefaultCredentialsPath = "/communicationagents/{0}/credentials";
        internal const string RemoveAgentPath = "/communicationagents/{0}";
        internal const string SetDeviceCredentialsPath = "/communicationagents/{0}/devices/{1}/credentials";
        internal const string GetAllAgentsInFolderPath = "/folders/{0}/communicationagents";
    }
}
