namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery
{
    /// <summary>
    /// Provide the service data that is being parsed as xml by <see cref="IDeviceXmlParser"/>.
    /// </summary>
    internal interface ISsdpSearchInfo
    {
        /// <summary>
        /// Gets the service.
        /// </summary>
        string Service { get; }

        /// <summary>
        /// Gets the Telvonex device type.
        /// </summary>
        DeviceType ValidDeviceType { get; }
    }
}
