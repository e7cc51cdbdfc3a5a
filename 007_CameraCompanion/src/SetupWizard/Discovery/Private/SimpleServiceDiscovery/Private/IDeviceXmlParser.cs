using System;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
    /// <summary>
    /// An object for parsing uPnP device xml (device descriptions).
    /// </summary>
    internal interface IDeviceXmlParser
    {
        /// <summary>
        /// Parse a uPnP descriptive xml string into a <see cref="DiscoveredSsdpDevice"/>.
        /// </summary>
        /// <param name="deviceDescriptionXml">The device description xml <see cref="string"/>.</param>
        /// <param name="sourceUri"><see cref="Uri"/> to the xml.</param>
        /// <returns>If successful the created <see cref="DiscoveredSsdpDevice"/>,
        /// otherwise <see langword="null"/>.
        /// </returns>
        DiscoveredSsdpDevice GetDevice(string deviceDescriptionXml, Uri sourceUri);
    }
}
