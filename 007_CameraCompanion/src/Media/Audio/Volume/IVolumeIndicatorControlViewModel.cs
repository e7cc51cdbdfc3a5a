using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Audio.Volume
{
    internal interface IVolumeIndicatorControlViewModel : IViewModelBase
    {
        int Volume { get; set; }

        bool IsMuted { get; }

        bool IsEnabled { get; }
    }
}
