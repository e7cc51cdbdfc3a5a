/*
 * Read-only setting holding a ConnectionConfiguration; it declares no members of its own.
 */
using CameraCompanion.Media.Video.Private;
using Common.Settings;

namespace CameraCompanion.Media.Video.Private
{
    internal interface IConnectionConfigurationSetting : IReadSetting<ConnectionConfiguration>
    {
    }
}
