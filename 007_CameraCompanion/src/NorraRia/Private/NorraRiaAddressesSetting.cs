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
    }

    /// <summary>
    /// Read-only application setting; it defaults to an empty NorraRiaAddresses whose
    /// VmsApiStage is null.
    /// </summary>
    internal class NorraRiaAddressesSetting : ApplicationReadOnlySetting<NorraRiaAddresses>, INorraRiaAddressesSetting
    {
        public NorraRiaAddressesSetting() : base(new NorraRiaAddresses())
        {
        }
    }
}
