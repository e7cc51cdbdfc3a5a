using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace CameraCompanion.SetupWizard.Discovery.Private.Bonjour
{
    /// <summary>
    /// For getting a bit more context regarding the packet being parsed, so that Bonjour devices can report their capabilities.
    /// </summary>
    internal interface IBonjourSearchInfo
    {
        /// <summary>
        /// Gets the Bonjour search packed data.
        /// </summary>
        IReadOnlyList<byte> BonjourSearchPacket { get; }

        /// <summary>
        /// Gets the Bonjour device type.
        /// </summary>
        DeviceType ValidDeviceType { get; }

        /// <summary>
        /// Gets the Bonjour service.
        /// </summary>
        string Service { get; }
    }
}
