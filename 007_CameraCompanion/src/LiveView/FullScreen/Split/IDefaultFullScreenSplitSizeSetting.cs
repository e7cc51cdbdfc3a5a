/*
 * A read-write setting whose value is an array of unsigned integers.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface IDefaultFullScreenSplitSizeSetting : IReadWriteSetting<uint[]>
    {
    }
}
