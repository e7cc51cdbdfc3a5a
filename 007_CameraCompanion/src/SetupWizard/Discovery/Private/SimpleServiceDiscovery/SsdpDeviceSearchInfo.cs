namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery
{
    /// <summary>
    /// SSDP search for the maker's devices by their basic service.
    /// </summary>
    internal class SsdpDeviceSearchInfo : ISsdpSearchInfo
    {
        public string Service => SsdpServiceTypeConstants.TelvonexBasicDeviceSearchTarget;

        public DeviceType ValidDeviceType => DeviceType.GenericTelvonexDevice;
    }
}
