namespace CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate
{
    /// <summary>
    /// Only the high profile takes an unlimited-frame-rate flag; the low profile factory method has
    /// no such option.
    /// </summary>
    internal interface IFrameRateViewModelFactory
    {
        /// <summary>
        /// Create FrameRateViewModel for the high stream profile.
        /// </summary>
        /// <param name="currentFrameRate">Current fps.</param>
        /// <param name="isSupportingUnlimitedFrameRate">Unlimited frame rate supported.</param>
        /// <returns>Frame rate view model; <see cref="IFrameRateViewModel"/>.</returns>
        IFrameRateViewModel CreateHighFrameRateViewModel(int currentFrameRate, bool isSupportingUnlimitedFrameRate);

        /// <summary> Create FrameRateViewModel for the low stream profile. </summary>
        /// <param name="currentFrameRate">Current fps.</param>
        /// <returns>Frame rate view model; <see cref="IFrameRateViewModel"/>.</returns>
        IFrameRateViewModel CreateLowFrameRateViewModel(int currentFrameRate);
    }
}
