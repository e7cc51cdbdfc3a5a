/*
 * Writes a SerialNumber to JSON as its plain string and reads it back, using the type's implicit
 * string conversions.
 */
using System;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// Converter for de/serialization of <see cref="SerialNumber"/>.
    /// </summary>
    /// <see cref="SerialNumber"/>
    internal sealed class SerialNumberConverter : JsonConverter<SerialNumber>
    {
        /// <inheritdoc />
        public override void WriteJson(JsonWriter writer, SerialNumber value, JsonSerializer serializer)
        {
            // Empty is written as an empty string, because ToString maps null to string.Empty.
            writer.WriteValue((string)value);
        }

        /// <inheritdoc />
        public override SerialNumber ReadJson(JsonReader reader, Type objectType, SerialNumber existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Null or whitespace tokens become Empty through FromString. A non-string token, such
            // as a number, makes the string cast throw.
            return (SerialNumber)(string)reader.Value;
        }
    }
}
