/*
 * Provides the dialog wrapper that exposes the frame-by-frame control view model it hosts.
 */
using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.Investigation.Private;

namespace CameraCompanion.Recordings.Investigation
{
    interface IFrameByFrameDialogViewModel : IDialogViewModelBase
    {
        IFrameByFrameControlViewModel FrameByFrameControlViewModel { get; }
    }
}
