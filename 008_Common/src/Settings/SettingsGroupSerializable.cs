namespace Common.Settings
{
    using global::System;

    using global::System.Xml.Serialization;

    /// <summary>
    /// Serializable class of SettingsGroup
    /// </summary>
    [Serializable]
    [XmlRoot("SettingsGroup")]
    public class SettingsGroupSerializable : ISettingsGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsGroupSerializable"/> class.
        /// </summary>
        public SettingsGroupSerializable()
        {
            // Empty strings rather than null so a new group serializes both elements and callers
            // can compare without null checks.
            Id = string.Empty;
            Name = string.Empty;
        }

        /// <summary>
        /// Gets or sets the settings group id.
        /// </summary>
        /// <value>The settings group id.</value>
        [XmlElement("Id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the settings group name.
        /// </summary>
        /// <value>The settings group name.</value>
        [XmlElement("Name")]
        public string Name { get; set; }
    }
}
