using Common.Settings;

namespace CameraCompanion.LiveView.Audio.Private
{
    internal interface ILiveViewMuteSetting : IReadWriteSetting<bool>
    {
    }
}
