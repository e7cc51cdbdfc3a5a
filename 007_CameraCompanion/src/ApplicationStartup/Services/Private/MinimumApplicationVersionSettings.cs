/*
 * XML-serializable settings saying whether the minimum required application version is read from a
 * local file, and which file. The defaults are off and a relative file name that is resolved
 * against the process's current directory.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    [Serializable]
    [XmlRoot("MinimumApplicationVersionSettings")]
    public class MinimumApplicationVersionSettings
    {
        public MinimumApplicationVersionSettings()
        {
            this.ReadMinimumRequirementsFromDisk = false;
            this.PathToApplicationRequirementsFile = "application_requirements.json";
        }

        [XmlElement("ReadMinimumRequirementsFromDisk")]
        public bool ReadMinimumRequirementsFromDisk { get; set; }

        [XmlElement("PathToApplicationRequirementsFile")]
        public string PathToApplicationRequirementsFile { get; set; }
    }
}
