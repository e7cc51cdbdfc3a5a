using Newtonsoft.Json;

namespace NorraRia.Vmd
{
    /// <summary>
    /// What installing the VMD application did: the application deployed and whether it was
    /// deployed and started, each with its error when it failed.
    /// </summary>
    public class InstallVmdApplicationResponseDto
    {
        public InstallVmdApplicationResponseDto(string applicationId, string version, VmdDeployOperation deployOperation,
            string deployError, VmdStartOperation startOperation, string startError)
        {
            ApplicationId = applicationId;
            Version = version;
            DeployOperation = deployOperation;
            DeployError = deployError;
            StartOperation = startOperation;
            StartError = startError;
        }

        [JsonProperty("applicationId")]
        public string ApplicationId { get; }

        [JsonProperty("version")]
        public string Version { get; }

        [JsonProperty("deployOperation")]
        public VmdDeployOperation DeployOperation { get; }

        [JsonProperty("deployError")]
        public string DeployError { get; }

        [JsonProperty("startOperation")]
        public VmdStartOperation StartOperation { get; }

        [JsonProperty("startError")]
        public string StartError { get; }
    }
}
