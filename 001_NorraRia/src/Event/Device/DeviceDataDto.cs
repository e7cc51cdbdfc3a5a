/*
 * Describes a device inside device and metadata event payloads: its address, communication agent,
 * firmware, folder, id, model, name, serial number, type, network status, video management systems
 * and maintenance info. Only the type field is renamed in JSON, and no property here is marked
 * required.
 */
using System.Collections.Generic;

using NorraRia.Common;
using NorraRia.Devices;
using NorraRia.Event.Folder;

using Newtonsoft.Json;

namespace NorraRia.Event.Device
{
    [JsonObject]
    public class DeviceDataDto
    {
        public DeviceDataDto(
            string address,
            CommunicationAgentDto communicationAgent,
            string firmwareVersion,
            FolderDataDto folder,
            string id,
            string model,
            string name,
            NetworkStatus networkStatus,
            string serialNumber,
            string deviceType,
            IEnumerable<object> videoManagementSystems,
            MaintenanceDto maintenance)
        {
            Address = address;
            CommunicationAgent = communicationAgent;
            FirmwareVersion = firmwareVersion;
            Folder = folder;
            Id = id;
            Model = model;
            Name = name;
            NetworkStatus = networkStatus;
            SerialNumber = serialNumber;
            DeviceType = deviceType;
            VideoManagementSystems = videoManagementSystems;
            Maintenance = maintenance;
        }

        public string Address { get; }

        /// <summary>
        /// Holds only the agent's id; the full agent record arrives in agent events as
        /// AgentDataDto.
        /// </summary>
        public CommunicationAgentDto CommunicationAgent { get; }

        public string FirmwareVersion { get; }

        public FolderDataDto Folder { get; }

        public string Id { get; }

        public string Model { get; }

        public string Name { get; }

        public NetworkStatus NetworkStatus { get; }

        public string SerialNumber { get; }

        /// <summary>
        /// Read and written under the JSON name type, not deviceType. Keep the attribute if the
        /// property is renamed.
        /// </summary>
        [JsonProperty("type")]
        public string DeviceType { get; }

        /// <summary>
        /// Elements are typed only as object, so callers must inspect each one at run time.
        /// </summary>
        public IEnumerable<object> VideoManagementSystems { get; }

        public MaintenanceDto Maintenance { get; }
    }
}
