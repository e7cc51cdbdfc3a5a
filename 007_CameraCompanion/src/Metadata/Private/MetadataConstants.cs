/*
 * Names the XML elements and attributes that the metadata parser looks up. The element names carry
 * one of two namespaces: the camera schema namespace, or the notification namespace that holds
 * Topic. The string constants are bare local names used for attributes.
 */
using System.Xml.Linq;

namespace CameraCompanion.Metadata.Private
{
    internal static class MetadataConstants
    {
        private const string TtNamespacePrefix = "http://www.onvif.org/ver10/schema";
        private const string WsntNamespacePrefix = "http://docs.oasis-open.org/wsn/b-2";

        public static readonly XName TopicMessageName = XName.Get("Message", TtNamespacePrefix);
        public const string UtcTimeName = "UtcTime";
        public const string PropertyOperation = "PropertyOperation";
        public static readonly XName WebServiceEventTopicName = XName.Get("Topic", WsntNamespacePrefix);
        public static readonly XName TopicSourceName = XName.Get("Source", TtNamespacePrefix);
        public static readonly XName TopicKeyName = XName.Get("Key", TtNamespacePrefix);
        public static readonly XName TopicDataName = XName.Get("Data", TtNamespacePrefix);
        public static readonly XName SimpleItem = XName.Get("SimpleItem", TtNamespacePrefix);
        /// <summary>
        /// Matched against each SimpleItem attribute's local name, so any namespace on the
        /// attribute is ignored.
        /// </summary>
        public const string Name = "Name";
        public const string Value = "Value";
    }
}
