namespace CameraCompanion.Media.StreamProfiles
{
    /// <summary>
    /// Chooses the GOP length as ten seconds of frames, capped at 150.
    /// </summary>
    public static class VideoKeyFrameIntervalCalculator
    {
        private const int MaxValue = 150;

        /// <summary>
        /// Gets the GOP length based on the framerate.
        /// </summary>
        /// <param name="frameRate">The frame rate.</param>
        /// <returns>The GOP to use for the framerate. A GOP 150 is the maximum value.</returns>
        public static int? GetVideoKeyFrameInterval(int frameRate)
        {
            // Zero or negative rates, which are unknown, use the maximum.
            if (frameRate < 1)
            {
                return MaxValue;
            }

            // For example, 10 fps gives 100 and 30 fps would give 300, which is capped to 150.
            var videoKeyFrameInterval = frameRate * 10;

            return videoKeyFrameInterval > MaxValue ? MaxValue : videoKeyFrameInterval;
        }
    }
}
