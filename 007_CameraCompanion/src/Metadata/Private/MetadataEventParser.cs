/*
 * Turns one metadata XML document into at most one MetadataEvent. It reads the first notification
 * Topic, the UtcTime and PropertyOperation attributes of the Message elements, and the SimpleItem
 * name/value pairs under Source, Key and Data. Each helper reports a missing or malformed part by
 * throwing XmlException. ParseDocument catches that in one place, logs it with the raw text, and
 * returns an empty list.
 */
using Telvonex.Core.Logging;
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using static System.FormattableString;

namespace CameraCompanion.Metadata.Private
{
    internal class MetadataEventParser : IMetadataEventParser
    {
        /// <summary>
        /// Returns an empty list rather than throwing when the text is not well-formed XML or any
        /// helper rejects it. Only XmlException is caught here, so other exceptions reach the
        /// caller.
        /// </summary>
        public IReadOnlyList<MetadataEvent> ParseDocument(string documentToParse, SerialNumber serialNumber)
        {
            var metadataEvents = new List<MetadataEvent>();

            try
            {
                var xdocument = (XContainer)XDocument.Parse(documentToParse);

                // A missing Topic or UtcTime aborts the whole event, while a missing
                // PropertyOperation does not.
                var topic = GetEventTopic(xdocument);
                var eventTime = GetEventTime(xdocument);
                var propertyOperation = GetPropertyOperation(xdocument);

                // Items from every Source element in the document are merged into one map, so a
                // Name repeated across two Source blocks is rejected as a duplicate. The same
                // holds for Key and Data.
                var source = GetDictionary(xdocument.Descendants(MetadataConstants.TopicSourceName));
                var key = GetDictionary(xdocument.Descendants(MetadataConstants.TopicKeyName));
                var data = GetDictionary(xdocument.Descendants(MetadataConstants.TopicDataName));

                metadataEvents.Add(new MetadataEvent(serialNumber, topic, eventTime, propertyOperation, source, key, data));
            }
            catch (XmlException ex)
            {
                Log.Warn($"Failed to parse metadata document {ex}.");
                Log.Warn($"Document: #{documentToParse}#");
            }

            return metadataEvents;
        }

        private static string GetEventTopic(XContainer xdocument)
        {
            var topicName = xdocument.Descendants(MetadataConstants.WebServiceEventTopicName).FirstOrDefault();

            if (topicName == null)
            {
                throw new XmlException(Invariant($"No element found with name {MetadataConstants.WebServiceEventTopicName}"));
            }

            return topicName.Value;
        }

        private static DateTime GetEventTime(XContainer xdocument)
        {
            // Takes the first UtcTime attribute among all Message elements in document order, so
            // later messages in the same document never supply the time.
            var utctimestamp = xdocument.Descendants(MetadataConstants.TopicMessageName).Attributes(MetadataConstants.UtcTimeName).FirstOrDefault();

            if (utctimestamp == null)
            {
                throw new XmlException(Invariant($"No attribute found with name {MetadataConstants.UtcTimeName}"));
            }

            // With DateTimeStyles.None, text carrying Z or an offset is converted to local time
            // and given Kind Local. Text without one keeps Kind Unspecified.
            if (!DateTime.TryParse(utctimestamp.Value, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var eventTime))
            {
                throw new XmlException(Invariant($"Failed to parse {utctimestamp.Value} as DateTime"));
            }

            return eventTime;
        }

        private static string GetPropertyOperation(XContainer xdocument)
        {
            var proopattribute = xdocument.Descendants(MetadataConstants.TopicMessageName).Attributes(MetadataConstants.PropertyOperation).FirstOrDefault();

            // An absent attribute becomes an empty string, so MetadataEvent's non-null check still
            // passes.
            return proopattribute != null ? proopattribute.Value : string.Empty;
        }

        private static Dictionary<string, string> GetDictionary(IEnumerable<XElement> elements)
        {
            var simpleitems = elements.Descendants(MetadataConstants.SimpleItem);
            var dictionary = new Dictionary<string, string>();

            foreach (var simpleitem in simpleitems)
            {
                // Attributes are matched by local name with an ordinal, case-sensitive comparison,
                // and the first match wins if several share that name.
                var nameattribute = simpleitem.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals(MetadataConstants.Name, StringComparison.Ordinal));
                var valueattribute = simpleitem.Attributes().FirstOrDefault(a => a.Name.LocalName.Equals(MetadataConstants.Value, StringComparison.Ordinal));

                if (nameattribute == null)
                {
                    throw new XmlException(Invariant($"No attribute found with name {MetadataConstants.Name}"));
                }

                if (valueattribute == null)
                {
                    throw new XmlException(Invariant($"No attribute found with name {MetadataConstants.Value}"));
                }

                // A duplicate Name is raised as XmlException so ParseDocument returns an empty result.
                if (dictionary.ContainsKey(nameattribute.Value))
                {
                    throw new XmlException(Invariant($"Duplicate attribute {MetadataConstants.Name} with value {nameattribute.Value}"));
                }

                dictionary.Add(nameattribute.Value, valueattribute.Value);
            }

            return dictionary;
        }
    }
}
