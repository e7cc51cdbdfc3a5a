/*
 * A readable and writable setting holding the full screen split configurations as a serializable
 * list.
 */
using CameraCompanion.LiveView.FullScreen.Split;
using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Split
{
    internal interface IFullScreenSplitSetting : IReadWriteSetting<SerializableList<SplitConfiguration>>
    {
    }
}
