/*
 * A read-write setting whose value is an integer.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.Audio
{
    internal interface ILiveViewVolumeSetting : IReadWriteSetting<int>
    {
    }
}
