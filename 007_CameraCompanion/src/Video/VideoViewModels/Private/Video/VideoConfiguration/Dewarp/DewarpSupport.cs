/*
 * Holds two flags read from a camera, whether it reports dewarp and whether it reports lens
 * parameters, both fixed when constructed.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video.VideoConfiguration.Dewarp
{
    internal sealed class DewarpSupport
    {
        public DewarpSupport(bool hasDewarp, bool hasLensParameters)
        {
            this.HasDewarp = hasDewarp;
            this.HasLensParameters = hasLensParameters;
        }

        public bool HasDewarp { get; }
        public bool HasLensParameters { get; }
    }
}
