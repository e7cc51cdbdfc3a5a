namespace CameraCompanion.NorraRia.Private
{
    using CameraCompanion.Settings;
    using global::Common.Settings;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class NorraRiaAddresses
    { 
        [XmlElement]
        public string VmsApiStage { get; set; }

        [XmlElement]
        public string BaseAddressFormat { get; set; }

        [XmlElement]
        public string VapixServiceAddress { get; set; }

        [XmlElement]
        public string WebRtcServiceAddress { get; set; }

        [XmlElement]
        public string CompanionStorageServiceAddress { get; set; }

        [XmlElement]
        public string InDeviceDiagnosticsServiceAddress { get; set; }

        [XmlElement]
        public string VmsApiAddress { get; set; }

        [XmlElement]
        public string TokenizerServiceAddress { get; set; }

        /// <summary>The sign-in's endpoints; OpenIdConnectService's own addresses where these are not given.</summary>
        [XmlElement]
        public string TokenEndpoint { get; set; }

        [XmlElement]
        public string AuthorizationEndpoint { get; set; }

        [XmlElement]
        public string RevocationEndpoint { get; set; }

        /// <summary>The WebRTC signaling service; WebRtcService's host format where this is not given.</summary>
        [XmlElement]
        public string SignalingServiceAddress { get; set; }
    }

    /// <summary>
    /// Read-only application setting; it defaults to an empty NorraRiaAddresses whose
    /// VmsApiStage and service addresses are null.
    /// </summary>
    internal class NorraRiaAddressesSetting : ApplicationReadOnlySetting<NorraRiaAddresses>, INorraRiaAddressesSetting
    {
        public NorraRiaAddressesSetting() : base(new NorraRiaAddresses())
        {
        }
    }
}
