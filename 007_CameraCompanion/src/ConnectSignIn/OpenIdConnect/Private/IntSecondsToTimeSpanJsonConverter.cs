/*
 * Reads a JSON integer count of seconds as a TimeSpan, so 3600 becomes one hour; writing throws,
 * so this converter only deserializes.
 */
using System;
using Newtonsoft.Json;

namespace CameraCompanion.ConnectSignIn.OpenIdConnect.Private
{
    class IntSecondsToTimeSpanJsonConverter : JsonConverter<TimeSpan>
    {
        public override TimeSpan ReadJson(JsonReader reader, Type objectType, TimeSpan existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Json.NET boxes integer tokens as long; a string or fractional value would fail this
            // cast.
            return TimeSpan.FromSeconds((long) reader.Value);
        }

        public override void WriteJson(JsonWriter writer, TimeSpan value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Invalid conversion.");
        }
    }
}
