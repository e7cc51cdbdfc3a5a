using System;
using System.Xml.Serialization;

namespace CameraCompanion.ApplicationStartup.Private
{
    /// <summary>
    /// The stored log overrides; an element left out stays null and overrides nothing.
    /// </summary>
    [Serializable]
    [XmlRoot("Log4NetSettings")]
    public class Log4NetSettingsSerializable
    {
        [XmlElement("LogLevel")]
        public string LogLevel { get; set; }

        [XmlElement("MaxFileSize")]
        public string MaxFileSize { get; set; }

        [XmlElement("MaxFileCount")]
        public string MaxFileCount { get; set; }
    }
}
