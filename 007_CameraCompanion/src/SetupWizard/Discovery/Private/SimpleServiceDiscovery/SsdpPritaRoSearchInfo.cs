namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery
{
    /// <summary>
    /// SSDP search for recorders by their recorder service.
    /// </summary>
    internal class SsdpPritaRoSearchInfo : ISsdpSearchInfo
    {
        public string Service => SsdpServiceTypeConstants.PritaRoSearchTarget;

        public DeviceType ValidDeviceType => DeviceType.PritaRo;
    }
}
