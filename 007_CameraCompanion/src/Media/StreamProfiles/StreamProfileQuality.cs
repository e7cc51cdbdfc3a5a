namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// The quality a stream profile is made for.
    /// </summary>
    public enum StreamProfileQuality
    {
        Undefined,
        High,
        Low,

        /// <summary>
        /// A profile name that is neither of the defaults: the same as Undefined.
        /// </summary>
        Unknown = Undefined,
    }
}
