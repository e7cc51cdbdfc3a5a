/*
 * Read-only Newtonsoft converter that turns a JSON string into ProductType through
 * ProductTypeParser. Writing is not supported.
 */
using System;
using Newtonsoft.Json;

namespace CameraCompanion.Devices.ProductInfo
{
    public class ProductTypeConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A token that is not a string becomes null through the cast, which the parser maps to
            // Camera.
            return ProductTypeParser.Parse(reader.Value as string);
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }
    }
}
