using System;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Media.Audio.Configuration
{
    internal interface IAudioConfigurationViewModel : IViewModelBase, IDisposable
    {
        bool IsAudioAvailable { get; }
    }
}
