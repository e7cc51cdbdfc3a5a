/*
 * A read-write setting whose value is an integer.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface ISequenceItemDurationSetting : IReadWriteSetting<int>
    {
    }
}
