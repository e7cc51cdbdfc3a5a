/*
 * Holds a high-quality timeout for XML persistence, defaulting to 15 minutes. The serializer skips
 * the TimeSpan property and writes and reads the value as its tick count under TimeoutTicks, so
 * the default is stored as 9000000000.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.LiveView
{
    [Serializable]
    [XmlRootAttribute("HighQualityTimeout")]
    public class HighQualityTimeoutSerializable
    {
        private TimeSpan highQualityTimeout;

        public HighQualityTimeoutSerializable()
        {
            this.HighQualityTimeout = TimeSpan.FromMinutes(15);
        }

        [XmlIgnore]
        public TimeSpan HighQualityTimeout
        {
            get { return this.highQualityTimeout; }
            set { this.highQualityTimeout = value; }
        }

        [XmlElementAttribute("TimeoutTicks")]
        public long HighQualityTimeoutTicks
        {
            get { return this.highQualityTimeout.Ticks; }
            set { this.highQualityTimeout = new(value); }
        }
    }
}
