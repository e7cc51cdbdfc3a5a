/*
 * XML-serializable holder for three reconnection delays. The serializer ignores each TimeSpan
 * property and instead writes a string element in TimeSpan's invariant constant format, so the XML
 * holds text and every read parses it. The constructor sets 2 seconds, 30 seconds and 5 minutes,
 * and these stay in place for any element that is missing from deserialized XML.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace CameraCompanion.Media.Video.Private
{
    [Serializable]
    [XmlRoot("ConnectionConfiguration")]
    public class ConnectionConfiguration
    {
        public ConnectionConfiguration()
        {
            ShortReconnectionInterval = TimeSpan.FromSeconds(2);
            NormalReconnectionInterval = TimeSpan.FromSeconds(30);
            LongReconnectionInterval = TimeSpan.FromMinutes(5);
        }

        [XmlIgnore]
        public TimeSpan ShortReconnectionInterval
        {
            // Parsing happens on every read, so a null or malformed string makes TimeSpan.Parse
            // throw here.
            get { return ParseInterval(ShortReconnectionIntervalString); }
            set { ShortReconnectionIntervalString = FormatInterval(value); }
        }

        [XmlElement("ShortReconnectionInterval")]
        public string ShortReconnectionIntervalString { get; set; }

        [XmlIgnore]
        public TimeSpan NormalReconnectionInterval
        {
            get { return ParseInterval(NormalReconnectionIntervalString); }
            set { NormalReconnectionIntervalString = FormatInterval(value); }
        }

        [XmlElement("NormalReconnectionInterval")]
        public string NormalReconnectionIntervalString { get; set; }

        [XmlIgnore]
        public TimeSpan LongReconnectionInterval
        {
            get { return ParseInterval(LongReconnectionIntervalString); }
            set { LongReconnectionIntervalString = FormatInterval(value); }
        }

        [XmlElement("LongReconnectionInterval")]
        public string LongReconnectionIntervalString { get; set; }

        private static TimeSpan ParseInterval(string intervalString)
        {
            return TimeSpan.Parse(intervalString, CultureInfo.InvariantCulture);
        }

        private static string FormatInterval(TimeSpan interval)
        {
            // A null format is the constant format: 2 seconds becomes "00:00:02" and 5 minutes
            // becomes "00:05:00", which ParseInterval reads back.
            return interval.ToString(null, CultureInfo.InvariantCulture);
        }
    }
}
