/*
 * Holds one parsed metadata message from a camera: its serial number, topic, timestamp and
 * property operation. It also holds three name-to-value maps for the Source, Key and Data items,
 * which callers query by name.
 */
using Telvonex.Core.Contracts;
using Common;
using System;
using System.Collections.Generic;

namespace CameraCompanion.Metadata.Private
{
    internal class MetadataEvent
    {
        private readonly Dictionary<string, string> source;
        private readonly Dictionary<string, string> key;
        private readonly Dictionary<string, string> data;

        /// <summary>
        /// Serial number and topic must be non-blank, while propertyOperation only needs to be
        /// non-null, so the parser's empty string for a missing attribute is accepted. The three
        /// maps are stored as given, not copied.
        /// </summary>
        internal MetadataEvent(SerialNumber serialNumber, string topic, DateTime deviceEventTime, string propertyOperation, Dictionary<string, string> source, Dictionary<string,string> key, Dictionary<string,string> data)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(topic);
            Parameter.RequiresNotNull(propertyOperation);
            Parameter.RequiresNotNull(source);
            Parameter.RequiresNotNull(key);
            Parameter.RequiresNotNull(data);

            SerialNumber = serialNumber;
            Topic = topic;
            CameraEventTime = deviceEventTime;
            PropertyOperation = propertyOperation;

            this.source = source;
            this.key = key;
            this.data = data;
        }

        public SerialNumber SerialNumber { get; }

        public string Topic { get; }

        public DateTime CameraEventTime { get; }

        public string PropertyOperation { get; }

        /// <summary>
        /// Returns true only when the name exists and its value is non-empty. An item present with
        /// an empty value yields false, while value is still set to that empty string.
        /// </summary>
        public bool TryParseDataValue(string dataKey, out string value)
        {
            return data.TryGetValue(dataKey, out value) && !string.IsNullOrEmpty(value);
        }

        public bool TryParseSourceValue(string sourceKey, out string value)
        {
            return source.TryGetValue(sourceKey, out value) && !string.IsNullOrEmpty(value);
        }

        public bool TryParseKeyValue(string keykey, out string value)
        {
            return key.TryGetValue(keykey, out value) && !string.IsNullOrEmpty(value);
        }
    }
}
