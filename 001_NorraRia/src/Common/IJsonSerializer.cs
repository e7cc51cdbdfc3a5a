/*
 * JSON conversion to and from strings, plus typed conversion from an already parsed JObject.
 */
using Newtonsoft.Json.Linq;

namespace NorraRia.Common
{
    internal interface IJsonSerializer
    {
        string SerializeObject(object value);

        T DeserializeObject<T>(string json);

        T Deserialize<T>(JObject obj);
    }
}
