/*
 * Wraps Json.NET with a single settings object: default values are skipped, dates are handled as
 * UTC, and names and required-property handling come from CustomContractResolver. The string
 * methods pass these settings to JsonConvert, while Deserialize from a JObject uses a serializer
 * built once in the constructor from the same settings.
 */
using NorraRia.Extensions;
using Telvonex.Core.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NorraRia.Common.Private
{
    internal class JsonSerializer : IJsonSerializer
    {
        private readonly Newtonsoft.Json.JsonSerializer jsonSerializer;
        private readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings();

        public JsonSerializer()
        {
            serializerSettings.DefaultValueHandling = DefaultValueHandling.Ignore;
            // DateTime values are converted to UTC when serializing and deserializing.
            serializerSettings.DateTimeZoneHandling = DateTimeZoneHandling.Utc;
            serializerSettings.ContractResolver = new CustomContractResolver();
            jsonSerializer = Newtonsoft.Json.JsonSerializer.Create(serializerSettings);
        }

        public string SerializeObject(object value)
        {
            Parameter.RequiresNotNull(value);

            return JsonConvert.SerializeObject(value, serializerSettings);
        }

        public T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, serializerSettings);
        }

        public T Deserialize<T>(JObject obj)
        {
            return obj.ToObject<T>(jsonSerializer);
        }
    }
}
