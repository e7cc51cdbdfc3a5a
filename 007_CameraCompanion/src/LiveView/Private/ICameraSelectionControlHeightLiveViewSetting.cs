using Common.Settings;

namespace CameraCompanion.LiveView.Private
{
    internal interface ICameraSelectionControlHeightLiveViewSetting : IReadWriteSetting<double>
    {
    }
}
