// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): the configuration a peer
// connection is initialized with. Peers that connect on 127.0.0.1 need no ICE server, so it is only kept.
using System.Collections.Generic;

namespace Microsoft.MixedReality.WebRTC
{
    public enum BundlePolicy
    {
        MaxBundle
    }

    public enum IceTransportType
    {
        All
    }

    public class IceServer
    {
        public List<string> Urls { get; set; } = new List<string>();

        public string TurnUserName { get; set; }

        public string TurnPassword { get; set; }
    }

    public class PeerConnectionConfiguration
    {
        public List<IceServer> IceServers { get; set; } = new List<IceServer>();

        public BundlePolicy BundlePolicy { get; set; }

        public IceTransportType IceTransportType { get; set; }
    }
}
