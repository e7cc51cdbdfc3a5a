/*
 * Converts setting values to and from XML text with XmlSerializer, turning its
 * InvalidOperationException into SerializationException so the repository has one exception type
 * to catch. Serialize produces the text that the repository nests inside an element named after
 * the setting. Deserialize reads back the inner XML the repository extracts from that element.
 */
namespace Common.Settings.Private
{
    using global::System;

    using global::System.Globalization;

    using global::System.IO;

    using global::System.Runtime.Serialization;

    using global::System.Text;

    using global::System.Xml;

    using global::System.Xml.Serialization;

    internal class SettingsSerializer : ISettingsSerializer
    {
        /// <summary>
        /// Maps one empty prefix to the empty namespace. Passing it to Serialize stops
        /// XmlSerializer from adding its default xsi and xsd namespace declarations to the root
        /// element.
        /// </summary>
        private readonly XmlSerializerNamespaces nameSpace;

        public SettingsSerializer()
        {
            nameSpace = new XmlSerializerNamespaces();
            nameSpace.Add(string.Empty, string.Empty);
        }

        public T Deserialize<T>(string xmlValue)
        {
            // A missing value gives default(T) instead of an exception, for example 0 for int or
            // null for a reference type.
            if (xmlValue == null)
            {
                return default(T);
            }

            try
            {
                using (var reader = new StringReader(xmlValue))
                {
                    using (var xmlReader = XmlReader.Create(reader))
                    {
                        var serializer = new XmlSerializer(typeof(T));
                        return (T)serializer.Deserialize(xmlReader);
                    }
                }
            }
            catch (InvalidOperationException e)
            {
                // Passes on the inner exception as the cause, not the InvalidOperationException
                // itself.
                throw new SerializationException("Failed to xml deserialize to the type: " + typeof(T).ToString() + ", xml: " + xmlValue, e.InnerException);
            }
        }

        public string Serialize<T>(string settingsName, T value)
        {
            try
            {
                var sb = new StringBuilder();
                using (var writer = new StringWriter(sb, CultureInfo.InvariantCulture))
                {
                    // Disable namespaces and xsi namespace ("no namespace") for 1-to-1 serialization
                    // https://docs.microsoft.com/en-us/previous-versions/dotnet/articles/ms951733(v=msdn.10)?redirectedfrom=MSDN#no-namespace

                    var serializer = new XmlSerializer(value.GetType());
                    // Empty namespaces removes "no namespace" 
                    serializer.Serialize(writer, value, nameSpace);
                    return sb.ToString();
                }
            }
            catch (InvalidOperationException e)
            {
                throw new SerializationException("Failed to xml serialize to type for setting: " + settingsName + ", type: " + typeof(T).ToString(), e.InnerException);
            }
        }
    }
}
