/*
 * XML-serializable form of a stream profile, with root element StreamProfile and one child element
 * per property; the zip stream settings nest as their own serializable element.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.Media.StreamProfiles
{
    [XmlRoot("StreamProfile")]
    [Serializable]
    public class DefaultStreamProfile
    {
        [XmlElement("Description")]
        public string Description { get; set; }

        [XmlElement("FrameRate")]
        public int FrameRate { get; set; }

        [XmlElement("VideoResolution")]
        public string VideoResolution { get; set; }

        [XmlElement("VideoEncoding")]
        public string VideoEncoding { get; set; }

        /// <summary>
        /// Uses the serializable settings type rather than ZipStreamSettings so that this nested
        /// element can be written and read as XML.
        /// </summary>
        [XmlElement("ZipStream")]
        public SerializableZipStreamSettings ZipStreamSettings { get; set; }
    }
}
