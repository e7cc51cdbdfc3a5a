/*
 * Reads and writes one property by reflection on behalf of Json.NET. On reading, an empty string
 * is reported as null, so empty and null strings look the same to the serializer, while writes
 * pass the value through unchanged.
 */
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace NorraRia.Common.Private
{
    internal class EmptyStringToNullValueProvider : IValueProvider
    {
        private readonly PropertyInfo propertyInfo;

        public EmptyStringToNullValueProvider(PropertyInfo propertyInfo)
        {
            this.propertyInfo = propertyInfo;
        }

        public object GetValue(object target)
        {
            var result = propertyInfo.GetValue(target);
            // The check applies only to string-typed properties, and values of every other type
            // are returned untouched.
            if (propertyInfo.PropertyType == typeof(string) && string.IsNullOrEmpty((string)result))
            {
                result = null;
            }

            return result;
        }

        public void SetValue(object target, object value)
        {
            propertyInfo.SetValue(target, value);
        }
    }
}
