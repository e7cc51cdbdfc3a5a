/*
 * A read-write setting whose value is a boolean.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.Audio.Private
{
    internal interface ILiveViewMuteSetting : IReadWriteSetting<bool>
    {
    }
}
