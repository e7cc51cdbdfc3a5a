namespace CameraCompanion.Media.Audio.Configuration
{
    /// <summary>
    /// Whether a camera can send audio, as read from its parameters.
    /// </summary>
    public enum CameraAudioStatus
    {
        Unknown,
        NotSupported,
        OldFirmware,
        Disabled,
        Enabled,
    }
}
