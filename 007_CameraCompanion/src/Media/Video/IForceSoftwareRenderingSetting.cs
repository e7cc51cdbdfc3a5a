/*
 * Read-write bool setting; the interface adds no members to its base setting contract.
 */
using Common.Settings;

namespace CameraCompanion.Media.Video
{
    internal interface IForceSoftwareRenderingSetting : IReadWriteSetting<bool>
    {
    }
}
