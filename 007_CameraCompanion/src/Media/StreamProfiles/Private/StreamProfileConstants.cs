namespace CameraCompanion.Media.StreamProfiles.Private
{
    /// <summary>
    /// Names of profiles this application owns are built from these formats, so the prefix
    /// identifies them per camera.
    /// </summary>
    internal class StreamProfileConstants
    {
        /// <summary>
        /// {0} - StreamProfile Index
        /// {1} - Camera SerialNumber
        /// {2} - VideoSource Index
        /// </summary>
        internal const string StreamProfileFormat = "ACC_{0}_{1}_{2}";

        /// <summary>
        /// {0} - SerialNumber
        /// </summary>
        internal const string StreamProfilePrefixFormat = "ACC_{0}";

        /// <summary>
        /// Suffixes distinguishing the default high and low quality profiles.
        /// </summary>
        internal const string HighProfile = "High";
        internal const string LowProfile = "Low";
    }
}
