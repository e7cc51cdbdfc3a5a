using System;
using CameraCompanion.Cameras;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen.Sequence
{
    internal interface ISequenceItemControlViewModel : IViewModelBase, IDisposable
    {
        CameraId CameraId { get; }

        string CameraName { get; }

        IMainVideoControlViewModel VideoControlViewModel { get; }

        bool IsContextMenuOpen { get; set; }

        SequenceWindowCommands SequenceWindowCommands { get; }

        bool IsStretchingVideo { get; set; }

        void StartStreaming();
    }
}
