namespace CameraCompanion.Configuration.WebRtc.WebRtcWizard.Private
{
    /// <summary>
    /// Where a device stands in the installation of remote access over WebRTC.
    /// </summary>
    internal enum WebRtcStatus
    {
        None,
        Installing,
        Installed,
        Failed
    }
}
