/*
 * Immutable pair of a name and an untyped value. Because the value is kept as object, its runtime
 * type depends on how it was deserialized.
 */
using Newtonsoft.Json;

namespace NorraRia.Event
{
    [JsonObject]
    public class NameValueDataFieldDto
    {
        public NameValueDataFieldDto(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
