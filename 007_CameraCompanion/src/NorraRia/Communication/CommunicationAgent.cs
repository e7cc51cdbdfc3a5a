/*
 * Immutable description of a communication agent: the constructor checks id and name with
 * Parameter.RequiresNotNullOrWhiteSpace before storing them with a network status that defaults to
 * Unknown.
 */
using NorraRia.Common;
using Telvonex.Core.Contracts;

namespace CameraCompanion.NorraRia.Communication
{
    public class CommunicationAgent
    {
        public CommunicationAgent(string id, string name, NetworkStatus networkStatus = NetworkStatus.Unknown)
        {
            Parameter.RequiresNotNullOrWhiteSpace(id);
            Parameter.RequiresNotNullOrWhiteSpace(name);

            Id = id;
            Name = name;
            NetworkStatus = networkStatus;
        }
        public string Id { get; }
        public string Name { get; }
        public NetworkStatus NetworkStatus { get; }
    }
}
