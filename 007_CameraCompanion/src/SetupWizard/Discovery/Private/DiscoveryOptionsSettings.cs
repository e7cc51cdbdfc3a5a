/*
 * XML-serializable settings carrying one Filter pattern string for discovery. It defaults to empty
 * rather than null, so an unset element still yields a string.
 */
using System;
using System.Xml.Serialization;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    #pragma warning disable 1591
    [Serializable]
    [XmlRoot("DiscoveryOptionsSettings")]
    public class DiscoveryOptionsSettings
    {
        public DiscoveryOptionsSettings()
        {
            Filter = String.Empty;
        }

        [XmlElement("Filter")]
        public string Filter { get; set; }
    }
    #pragma warning restore 1591
}
