/*
 * Declares choosing one resolution from a camera's list against a target, with an optional aspect
 * ratio left at its default.
 */
using System.Collections.Generic;

namespace CameraCompanion.Media.StreamProfiles.Resolutions
{
    public interface IDesiredResolutionService
    {
        Resolution CalculateBestResolution(
            IEnumerable<Resolution> cameraResolutions,
            Resolution targetResolution,
            AspectRatio desiredAspectRatio = default);
    }
}
