/*
 * Writes a sequence of OfflineTrackData to a file path and reads such a sequence back from a path,
 * both synchronously.
 */
using System.Collections.Generic;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring
{
    internal interface ITrackDataSerializer
    {
        void Serialize(string path, IEnumerable<OfflineTrackData> offlineObjects);
        IEnumerable<OfflineTrackData> Deserialize(string path);
    }
}
