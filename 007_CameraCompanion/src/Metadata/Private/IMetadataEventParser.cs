using Common;
using System.Collections.Generic;

namespace CameraCompanion.Metadata.Private
{
    /// <summary>
    /// Parses metadata from Xml to a list of metadata event objects.
    /// </summary>
    internal interface IMetadataEventParser
    {
        /// <summary>
        /// The serial number marks which device each parsed event came from.
        /// </summary>
        IReadOnlyList<MetadataEvent> ParseDocument(string documentToParse, SerialNumber serialNumber);
    }
}
