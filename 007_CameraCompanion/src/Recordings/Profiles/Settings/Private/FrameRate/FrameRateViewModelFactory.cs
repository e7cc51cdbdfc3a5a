/*
 * Creates frame-rate view models for the high and low streams, pairing the current rate with the
 * matching default from the default stream profile service. The low stream is always built without
 * unlimited support. So a current low rate of 0 with a default of 15 gives a selected rate of 15,
 * and GetFrameRate returns 15. The high stream can keep 0 when the camera supports unlimited frame
 * rates.
 */
using System;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate
{
    internal class FrameRateViewModelFactory : IFrameRateViewModelFactory
    {
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly Func<FrameRateViewModelParameters, IFrameRateViewModel> frameRateViewModelProvider;

        public FrameRateViewModelFactory(IDefaultStreamProfileService defaultStreamProfileService, Func<FrameRateViewModelParameters, IFrameRateViewModel> frameRateViewModelProvider)
        {
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.frameRateViewModelProvider = frameRateViewModelProvider;
        }

        public IFrameRateViewModel CreateHighFrameRateViewModel(int currentFrameRate, bool isSupportingUnlimitedFrameRate)
        {
            return frameRateViewModelProvider(new FrameRateViewModelParameters(currentFrameRate, GetDefaultHighFrameRate(), isSupportingUnlimitedFrameRate));
        }

        public IFrameRateViewModel CreateLowFrameRateViewModel(int currentFrameRate)
        {
            return frameRateViewModelProvider(new FrameRateViewModelParameters(currentFrameRate, GetDefaultLowFrameRate(), false));
        }

        private int GetDefaultHighFrameRate()
        {
            return defaultStreamProfileService.DefaultHighStreamProfileFrameRate;
        }

        private int GetDefaultLowFrameRate()
        {
            return defaultStreamProfileService.DefaultLowStreamProfileFrameRate;
        }
    }
}
