/*
 * Extends camel-case naming so that properties marked Required.Always are written even at default
 * values and are read through EmptyStringToNullValueProvider.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace NorraRia.Common.Private
{
    internal class CustomContractResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (property.Required == Required.Always)
            {
                // This overrides the serializer-wide DefaultValueHandling.Ignore set in
                // JsonSerializer for these properties only, so a required property holding null or
                // 0 is still emitted.
                property.DefaultValueHandling = DefaultValueHandling.Include;
                property.ValueProvider = new EmptyStringToNullValueProvider(member as PropertyInfo);
            }

            return property;
        }
    }
}
