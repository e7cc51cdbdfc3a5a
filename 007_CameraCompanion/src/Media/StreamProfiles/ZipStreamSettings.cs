/*
 * Holds the same five ZipStream settings in two shapes. One is a mutable class whose properties
 * map to named XML elements under a ZipStream type for XmlSerializer. The other is an immutable
 * class filled only through its constructor. The mode values stay plain strings in both, and
 * neither checks them.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.Media.StreamProfiles
{
    [Serializable]
    [XmlType("ZipStream")]
    public class SerializableZipStreamSettings
    {
        [XmlElement("Strength")]
        public int Strength { get; set; }

        [XmlElement("GopMode")]
        public string GopMode { get; set; }

        [XmlElement("MaxGopLength")]
        public int MaxGopLength { get; set; }

        [XmlElement("FpsMode")]
        public string FpsMode { get; set; }

        [XmlElement("FrameSkipMode")]
        public string FrameSkipMode { get; set; }
    }

    public class ZipStreamSettings
    {
        public ZipStreamSettings(int strength, string gopMode, int maxGopLength, string fpsMode, string frameSkipMode)
        {
            Strength = strength;
            GopMode = gopMode;
            MaxGopLength = maxGopLength;
            FpsMode = fpsMode;
            FrameSkipMode = frameSkipMode;
        }

        public string FrameSkipMode { get; }

        public int Strength { get; }

        public string GopMode { get; }

        public int MaxGopLength { get; }

        public string FpsMode { get; }
    }
}
