namespace CameraCompanion.SetupWizard.Discovery
{
    /// <summary>
    /// The supported device types.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// Zero is GenericTelvonexDevice.
        /// </summary>
        GenericTelvonexDevice,
        PritaRo,
    }
}
