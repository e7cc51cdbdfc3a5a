using System;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Video.VideoViewModels
{
    internal interface IInformationOverlayViewModel : IViewModelBase, IDisposable
    {
        Size VideoSize { get; }

        string Settings { get; }

        int JitterBufferDuration { get; }
    }
}
