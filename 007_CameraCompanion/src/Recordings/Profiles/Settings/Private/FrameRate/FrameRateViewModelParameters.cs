namespace CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate
{
    /// <summary>
    /// The frame rate a stream has now (0 is unlimited), its default, and whether unlimited may be
    /// chosen.
    /// </summary>
    internal class FrameRateViewModelParameters
    {
        public FrameRateViewModelParameters(int initialFrameRate, int defaultFrameRate, bool isSupportingUnlimitedFrameRate)
        {
            this.InitialFrameRate = initialFrameRate;
            this.DefaultFrameRate = defaultFrameRate;
            this.IsSupportingUnlimitedFrameRate = isSupportingUnlimitedFrameRate;
        }

        public int InitialFrameRate { get; }

        public int DefaultFrameRate { get; }

        public bool IsSupportingUnlimitedFrameRate { get; }
    }
}
