/*
 * Carries the communication agent record from an agent event: its folder, id and name, IP and MAC,
 * network status, OS, platform and software versions. Every property is get-only, so Newtonsoft
 * fills them only through the constructor.
 */
using NorraRia.Common;
using NorraRia.Event.Folder;

using Newtonsoft.Json;

namespace NorraRia.Event.Agent
{
    [JsonObject]
    public class AgentDataDto
    {
        public AgentDataDto(
            FolderDataDto folder,
            string id,
            string ip,
            string mac,
            string name,
            NetworkStatus networkStatus,
            string osVersion,
            string platform,
            string softwareVersion)
        {
            Folder = folder;
            Id = id;
            IP = ip;
            Mac = mac;
            Name = name;
            NetworkStatus = networkStatus;
            OSVersion = osVersion;
            Platform = platform;
            SoftwareVersion = softwareVersion;
        }

        /// <summary>
        /// Folder, Id and Name are Required.Always, so Newtonsoft deserialization fails when any of
        /// them is missing or null. The other six properties may be absent.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public FolderDataDto Folder { get; }

        [JsonProperty(Required = Required.Always)]
        public string Id { get; }

        public string IP { get; }

        public string Mac { get; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; }

        public NetworkStatus NetworkStatus { get; }

        public string OSVersion { get; }

        public string Platform { get; }

        public string SoftwareVersion { get; }
    }
}
