/*
 * Immutable counts from device discovery: how many devices were discovered, added and not added,
 * plus when the status last changed, kept as a plain string. No property is marked required, so an
 * absent count deserializes as zero.
 */
using Newtonsoft.Json;

namespace NorraRia.Communication.CommunicationAgents
{
    [JsonObject]
    public class DeviceDiscoveryStatusDto
    {
        public DeviceDiscoveryStatusDto(string lastChanged, int discovered, int added, int notAdded)
        {
            LastChanged = lastChanged;
            Discovered = discovered;
            Added = added;
            NotAdded = notAdded;
        }

        public string LastChanged { get; }

        public int Discovered { get; }

        public int Added { get; }

        public int NotAdded { get; }
    }
}
