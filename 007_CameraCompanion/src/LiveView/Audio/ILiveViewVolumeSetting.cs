using Common.Settings;

namespace CameraCompanion.LiveView.Audio
{
    internal interface ILiveViewVolumeSetting : IReadWriteSetting<int>
    {
    }
}
