/*
 * A read-write setting whose value is a boolean.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal interface IShowFullScreenAsSequenceSetting : IReadWriteSetting<bool>
    {
    }
}
