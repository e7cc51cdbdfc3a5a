/*
 * A read-write boolean setting for selecting cameras automatically.
 */
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal interface IAutoSelectCameras : IReadWriteSetting<bool>
    {
    }
}
