/*
 * Turns a sequence of OfflineTrackData into an indented JSON file and back. Both directions use
 * one configured Newtonsoft serializer, so reading uses the same date and naming settings as
 * writing.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Telvonex.Core.Contracts;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance.Measuring
{
    /// <summary>
    /// Stores the telemetry gathered offline as JSON; the keys of the track data's dictionaries are
    /// written as they are.
    /// </summary>
    internal class TrackDataSerializer : ITrackDataSerializer
    {
        private readonly JsonSerializer jsonSerializer;

        public TrackDataSerializer()
        {
            // With DateTimeZoneHandling.Utc, dates are converted to UTC on write and read, so
            // local times come back as UTC values.
            this.jsonSerializer = new JsonSerializer
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCaseExceptDictionaryKeysResolver()
            };
        }

        public void Serialize(string path, IEnumerable<OfflineTrackData> offlineObjects)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);
            Parameter.RequiresNotNull(offlineObjects);

            // File.CreateText overwrites an existing file, so each save replaces the whole content
            // with the given sequence.
            using (TextWriter textWriter = File.CreateText(path))
            {
                this.jsonSerializer.Serialize(textWriter, offlineObjects);
            }
        }

        public IEnumerable<OfflineTrackData> Deserialize(string path)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);

            using (TextReader textReader = File.OpenText(path))
            {
                // Newtonsoft builds a list for the requested IEnumerable type; a JSON null comes
                // back as null and passes through the cast.
                return (IEnumerable<OfflineTrackData>)this.jsonSerializer.Deserialize(textReader, typeof(IEnumerable<OfflineTrackData>));
            }
        }
    }
}
