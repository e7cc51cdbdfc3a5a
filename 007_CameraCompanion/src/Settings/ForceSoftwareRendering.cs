/*
 * Application-wide flag that forces software rendering for video. It starts as true.
 */
using CameraCompanion.Media.Video;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class ForceSoftwareRendering : ApplicationSetting<bool>, IForceSoftwareRenderingSetting
    {
        public ForceSoftwareRendering() : base(true)
        {
        }
    }
}
