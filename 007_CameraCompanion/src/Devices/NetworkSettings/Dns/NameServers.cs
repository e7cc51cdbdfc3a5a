/*
 * Holds up to two DNS server strings and reports each one as present only when it has visible
 * content. Blank values are still stored, but the ordered list leaves them out.
 */
using System.Collections.Immutable;

namespace CameraCompanion.Devices.NetworkSettings.Dns
{
    public sealed class NameServers
    {
        private readonly string primaryServer;
        private readonly string secondaryServer;

        public NameServers(string primaryServer = null, string secondaryServer = null)
        {
            this.primaryServer = primaryServer;
            this.secondaryServer = secondaryServer;
        }

        /// <summary>
        /// Returns false for null, empty or whitespace-only values, yet still hands the stored
        /// value back through the out parameter.
        /// </summary>
        public bool TryGetPrimary(out string primary)
        {
            primary = primaryServer;
            return !string.IsNullOrWhiteSpace(primary);
        }
        
        public bool TryGetSecondary(out string secondary)
        {
            secondary = secondaryServer;
            return !string.IsNullOrWhiteSpace(secondary);
        }

        /// <summary>
        /// Creates a ordered list of the name servers.
        /// </summary>
        public IImmutableList<string> CreateNameServerList()
        {
            // The order is primary then secondary. With a blank primary and a secondary of "B",
            // the result is the one-element list ["B"], so a position no longer shows which slot a
            // server came from.
            var builder = ImmutableArray.CreateBuilder<string>();
            
            if (TryGetPrimary(out var primary))
            {
                builder.Add(primary);
            }

            if (TryGetSecondary(out var secondary))
            {
                builder.Add(secondary);
            }

            return builder.ToImmutable();
        }
    }
}
