namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery
{
    /// <summary>
    /// SSDP / uPnP Services are identified by the <c>ST: [service type uri]</c> header string.
    /// </summary>
    internal static class SsdpServiceTypeConstants
    {
        /// <summary>
        /// ST header values; the root device value matches any UPnP root device.
        /// </summary>
        public const string RootDeviceSearchTarget = "upnp:rootdevice";
        /// <summary>
        /// Search targets for vendor basic devices and NVRs.
        /// </summary>
        public const string TelvonexBasicDeviceSearchTarget = "urn:telvonex-com:service:BasicService:1";
        public const string PritaRoSearchTarget = "urn:telvonex-com:service:BasicNvrService:1";
    }
}
