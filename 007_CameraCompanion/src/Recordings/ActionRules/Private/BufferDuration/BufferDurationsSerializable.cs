/*
 * Holds one pair of integer buffer durations, pre-trigger and post-trigger, read from or written
 * to an XML element named BufferDurations.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.Recordings.ActionRules.Private.BufferDuration
{
    [Serializable]
    [XmlRoot("BufferDurations")]
    public class BufferDurationsSerializable
    {
        [XmlElement("PreBuffer")]
        public int PreBuffer { get; set; }

        [XmlElement("PostBuffer")]
        public int PostBuffer { get; set; }
    }
}
