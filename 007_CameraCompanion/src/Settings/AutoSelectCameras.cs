/*
 * Application-wide boolean for automatic camera selection, starting as true.
 */
using CameraCompanion.Configuration;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class AutoSelectCameras : ApplicationSetting<bool>, IAutoSelectCameras
    {
        public AutoSelectCameras() : base(true)
        {
        }
    }
}
