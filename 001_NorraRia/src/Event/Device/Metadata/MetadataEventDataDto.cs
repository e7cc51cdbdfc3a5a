/*
 * Holds one device metadata message: serial number, topic, UTC time, and two name/value lists,
 * data and source, copied into read-only lists at construction. TryGetParameterValue and
 * TryGetSourceValue search those lists by name, ignoring case, and succeed only when exactly one
 * entry matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

namespace NorraRia.Event.Device.Metadata
{
    [JsonObject]
    public class MetadataEventDataDto
    {
        private readonly IReadOnlyCollection<NameValueDataFieldDto> data;

        private readonly IReadOnlyCollection<NameValueDataFieldDto> source;

        public MetadataEventDataDto(
            string serialNumber,
            string topic,
            DateTime utcTimeStamp,
            IEnumerable<NameValueDataFieldDto> data,
            IEnumerable<NameValueDataFieldDto> source)
        {
            SerialNumber = serialNumber;
            Topic = topic;
            UtcTimeStamp = utcTimeStamp;
            // ToList copies each input, so later changes to the caller's sequence are not seen
            // here. A null sequence throws ArgumentNullException at this point.
            this.data = data.ToList().AsReadOnly();
            this.source = source.ToList().AsReadOnly();
        }

        public string SerialNumber { get; }

        public string Topic { get; }

        public DateTime UtcTimeStamp { get; }

        public bool TryGetParameterValue(string parameterName, out object value)
        {
            value = null;

            var matchingParameters = data.Where(d => d.Name.Equals(parameterName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            // Zero matches and several matches both return false with value null. For example,
            // entries Temp and TEMP make a lookup of temp fail as ambiguous.
            if (matchingParameters.Count != 1)
            {
                return false;
            }

            value = matchingParameters.Single().Value;

            return true;
        }

        public bool TryGetSourceValue(string sourceName, out object value)
        {
            value = null;

            var matchingParameters = source
                .Where(d => d.Name.Equals(sourceName, StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (matchingParameters.Count != 1)
            {
                return false;
            }

            value = matchingParameters.Single().Value;

            return true;
        }
    }
}
