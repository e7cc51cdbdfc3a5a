/*
 * Writes a collection of OfflineSite objects to a JSON file and reads it back, using Json.NET with
 * one serializer configured once in the constructor.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.IO;

namespace CameraCompanion.OfflineMode.Private.OfflineSites.Persistance
{
    internal class OfflineSerializer : IOfflineSerializer
    {
        private readonly JsonSerializer jsonSerializer;
        
        public OfflineSerializer()
        {
            this.jsonSerializer = new JsonSerializer
            {
                DefaultValueHandling = DefaultValueHandling.Ignore,
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Formatting = Formatting.Indented,
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        public void Serialize(string path, IEnumerable<OfflineSite> offlineObjects)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);
            Parameter.RequiresNotNull(offlineObjects);

            // File.CreateText replaces any existing file, so each save overwrites the whole
            // previous content.
            using (TextWriter textWriter = File.CreateText(path))
            {
                this.jsonSerializer.Serialize(textWriter, offlineObjects);
            }
        }

        public IEnumerable<OfflineSite> Deserialize(string path)
        {
            Parameter.RequiresNotNullOrWhiteSpace(path);

            using (TextReader textReader = File.OpenText(path))
            {
                // The result is cast from object to the enumerable type that was requested from
                // the serializer.
                return (IEnumerable<OfflineSite>)jsonSerializer.Deserialize(textReader, typeof(IEnumerable<OfflineSite>));
            }
        }
    }
}
