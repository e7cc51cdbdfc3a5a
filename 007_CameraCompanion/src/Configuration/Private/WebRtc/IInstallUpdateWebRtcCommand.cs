namespace CameraCompanion.Configuration.Private.WebRtc
{
    /// <summary>
    /// Implemented by InstallUpdateWebRtcCommand.
    /// </summary>
    internal interface IInstallUpdateWebRtcCommand
    {
    }
}
