using System.Xml.Serialization;

namespace CameraCompanion.ApplicationStartup.Services.Private
{
    /// <summary>
    /// This class contains setting parameters for automatic check for updates.
    /// </summary>
    [System.Serializable]
    [XmlRoot("AutomaticCheckForUpdateSettings")]
    public class AutomaticCheckForUpdateSettings
    {
        /// <summary>
        /// Defaults to 180 minutes, three hours, which also applies when the XML omits the element.
        /// </summary>
        public AutomaticCheckForUpdateSettings()
        {
            this.MinutesBetweenChecks = 180d;
        }

        /// <summary>
        /// Kept as a double so that fractional minutes survive the XML round trip.
        /// </summary>
        [XmlElement("MinutesBetweenChecks")]
        public double MinutesBetweenChecks { get; set; }
    }
}
