namespace Common.FeatureToggling
{
    /// <summary>
    /// The feature switches of this build. The description builder lists those that are on.
    /// </summary>
    public static class Features
    {
        /// <summary>
        /// A preview build shows its preview features and keeps its registry values under the
        /// preview key; this build is a release.
        /// </summary>
        public static readonly bool IsPreview = false;
    }
}
