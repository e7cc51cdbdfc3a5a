/*
 * Defines the XML-serialized shape of the local service addresses and the standalone agent device
 * list, plus a read-only application setting of that type.
 */
using System;
using System.Xml.Serialization;
using Common.Settings;

namespace CameraCompanion.NorraRia.Standalone.Private
{
    [Serializable]
    public class LocalServicesConfiguration
    {
        [XmlElement]
        public string CloudBridgeRootPassword { get; set; }

        [XmlElement]
        public string ExternalCloudBridgeAddress { get; set; }

        [XmlElement]
        public string P2PExchangeServerAddress { get; set; }

        [XmlElement]
        public string VapixServiceAddress { get; set; }

        [XmlElement]
        public SerializableList<string> StandaloneAgentDevices { get; set; }
    }

    internal class LocalServicesConfigurationSetting : ApplicationReadOnlySetting<LocalServicesConfiguration>, ILocalServicesConfigurationSetting
    {
        /// <summary>
        /// The base constructor receives an instance with every member null.
        /// CloudBridgeRootPassword is not listed, but as an unset string property it is null as
        /// well.
        /// </summary>
        public LocalServicesConfigurationSetting() : base(new LocalServicesConfiguration
        {
            ExternalCloudBridgeAddress = null,
            P2PExchangeServerAddress = null,
            VapixServiceAddress = null,
            StandaloneAgentDevices = null
        })
        {
        }
    }
}
