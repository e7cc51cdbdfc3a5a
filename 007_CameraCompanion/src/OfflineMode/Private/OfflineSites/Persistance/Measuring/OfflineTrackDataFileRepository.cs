/*
 * Stores offline telemetry as one JSON list in an Offline folder under the application data path.
 * A save rereads the whole file, appends one item and rewrites it; a clear deletes the file; a
 * read returns a materialized copy. Non-fatal failures are logged and swallowed, so a failed save
 * loses its item and a failed read yields an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Settings;
using Newtonsoft.Json;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring
{
    /// <summary>
    /// Keeps the telemetry gathered offline in a file beside the offline sites until it can be
    /// sent. Single instance so that one lock covers every read and write of the file.
    /// </summary>
    [SingleInstance]
    internal class OfflineTrackDataFileRepository : IOfflineTrackDataFileRepository
    {
        private const string DirectoryName = "Offline";
        private const string FileName = "offlinetrackdata.json";

        private readonly ITrackDataSerializer trackDataSerializer;
        private readonly string directoryPath;
        private readonly string filePath;
        /// <summary>
        /// Held by all three public methods. ReadFile takes no lock itself, so it must only run
        /// while this is held.
        /// </summary>
        private readonly AsyncLock fileLock = new AsyncLock();

        public OfflineTrackDataFileRepository(IApplicationDataPath applicationDataPath, ITrackDataSerializer trackDataSerializer)
        {
            this.trackDataSerializer = trackDataSerializer;
            this.directoryPath = Path.Combine(applicationDataPath.Value, DirectoryName);
            this.filePath = Path.Combine(this.directoryPath, FileName);
        }

        public async Task SaveTrackDataAsync(OfflineTrackData trackData)
        {
            Parameter.RequiresNotNull(trackData);

            using (await this.fileLock.LockAsync())
            {
                try
                {
                    // A missing or corrupt file reads as empty, so with a corrupt file the rewrite
                    // leaves just the new item. For example, garbage plus one save gives a
                    // one-item list.
                    var stored = ReadFile().ToList();
                    stored.Add(trackData);
                    // Creates the Offline folder on the first save and leaves it in place on later
                    // saves.
                    Directory.CreateDirectory(this.directoryPath);
                    this.trackDataSerializer.Serialize(this.filePath, stored);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to save offline track data. {e}");
                }
            }
        }

        public async Task ClearTrackDataAsync()
        {
            using (await this.fileLock.LockAsync())
            {
                try
                {
                    // Clearing drops every stored item at once; the next save starts again from an
                    // empty list.
                    File.Delete(this.filePath);
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to clear offline track data. {e}");
                }
            }
        }

        public async Task<IEnumerable<OfflineTrackData>> GetTrackDataAsync()
        {
            using (await this.fileLock.LockAsync())
            {
                try
                {
                    // The list is built while the lock is held, so callers enumerate a copy after
                    // the lock is released.
                    return ReadFile().ToList();
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to load offline track data. {e}");
                    return Enumerable.Empty<OfflineTrackData>();
                }
            }
        }

        /// <summary>
        /// A missing, empty or unreadable file holds no track data.
        /// </summary>
        private IEnumerable<OfflineTrackData> ReadFile()
        {
            // Checked first so that a missing file reads as empty instead of raising an exception.
            if (!File.Exists(this.filePath))
            {
                return Enumerable.Empty<OfflineTrackData>();
            }

            try
            {
                // A file holding JSON null deserializes to null, which becomes an empty sequence
                // here.
                return this.trackDataSerializer.Deserialize(this.filePath) ?? Enumerable.Empty<OfflineTrackData>();
            }
            catch (JsonException e)
            {
                Log.Warn($"Incorrect serialization of offline track data. {e}.");
                return Enumerable.Empty<OfflineTrackData>();
            }
        }
    }
}
