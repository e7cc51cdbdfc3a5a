using Common.Settings;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal interface IShowFullScreenAsSequenceSetting : IReadWriteSetting<bool>
    {
    }
}
