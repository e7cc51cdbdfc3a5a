namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// The audio parameter of a stream profile; its number is the profile's "audio" value.
    /// </summary>
    public enum AudioSetting
    {
        Missing = -1,
        Disabled = 0,
        Enabled = 1,
    }
}
