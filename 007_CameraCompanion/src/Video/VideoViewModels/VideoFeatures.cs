/*
 * Flags of video features to request; None (0) means no features.
 */
using System;

namespace CameraCompanion.Video.VideoViewModels
{
    [Flags]
    public enum VideoFeatures
    {
        None = 0,
        Dewarp = 1,
    }
}
