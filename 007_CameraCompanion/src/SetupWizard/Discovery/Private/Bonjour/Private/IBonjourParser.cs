using System.Collections.Generic;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour.Private
{
    /// <summary>
    /// Returns null when the datagram does not parse; infos supplies the expected device types and
    /// services.
    /// </summary>
    internal interface IBonjourParser
    {
        /// <summary>
        /// Parses a Bonjour datagram to a Bonjour device info, returning null if not possible.
        /// </summary>
        /// <param name="data">Data</param>
        /// <param name="infos"><see cref="IBonjourSearchInfo"/> to get parsing context from.</param>
        BonjourDevice Parse(byte[] data, IEnumerable<IBonjourSearchInfo> infos);
    }
}
