using System.Collections.Generic;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance
{
    /// <summary>
    /// Serializes and deserializes offline sites.
    /// </summary>
    internal interface IOfflineSerializer
    {
        /// <summary>
        /// Serialize a collection of <see cref="OfflineSite"/>s to a file path.
        /// </summary>
        /// <param name="path">Path of the file to serialize to.</param>
        /// <param name="offlineObjects"><see cref="OfflineSite"/>s to serialize.</param>
        void Serialize(string path, IEnumerable<OfflineSite> offlineObjects);
        
        /// <summary>
        /// Deserialize a collection of <see cref="OfflineSite"/>s.
        /// </summary>
        /// <param name="path">Path of the file to desrialize to.</param>
        /// <returns><see cref="OfflineSite"/>s.</returns>
        IEnumerable<OfflineSite> Deserialize(string path);
    }
}
