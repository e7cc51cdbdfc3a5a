using System;
using System.Xml.Serialization;
using Common.Settings;

namespace CameraCompanion.Devices.Storage.CompanionStorageService.Private
{
    /// <summary>
    /// Setting for Companion Storage Service
    /// </summary>
    internal class CompanionStorageServiceSetting : ApplicationReadOnlySetting<StorageServiceSetting>, ICompanionStorageServiceSetting{

        /// <summary>
        /// Creates new instance.
        /// </summary>
        public CompanionStorageServiceSetting() : base(new StorageServiceSetting{CustomUri = String.Empty})
        {
        }
    }

    /// <summary>
    /// Setting for Companion Storage Service
    /// </summary>
    [Serializable]
    [XmlRoot("StorageServiceSetting")]
    public class StorageServiceSetting
    {
        /// <summary>
        /// Custom URI for Storage service. Used for non-production environments
        /// </summary>
        [XmlElement("CustomUri")]
        public string CustomUri { get; set; }
    }
}
