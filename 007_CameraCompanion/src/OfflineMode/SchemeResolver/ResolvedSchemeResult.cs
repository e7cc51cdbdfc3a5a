/*
 * Pairs a protocol scheme with a port number, both fixed at construction, and turns the scheme
 * into text through GetDescription on each read of Scheme.
 */
using Common.Extensions;
using CameraCompanion.Common.Constants;

namespace CameraCompanion.OfflineMode.SchemeResolver
{
    internal class ResolvedSchemeResult
    {
        public ResolvedSchemeResult(ProtocolScheme protocolScheme, uint port)
        {
            ProtocolScheme = protocolScheme;
            Port = port;
        }

        public string Scheme => ProtocolScheme.GetDescription();

        public ProtocolScheme ProtocolScheme { get; }

        public uint Port { get; }
    }
}
