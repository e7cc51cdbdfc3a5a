using System.Windows;
using Microsoft.Win32;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.LiveView.FullScreen
{
    internal interface IFullScreenWindowViewModel : IDialogViewModelBase
    {
        IViewModelBase CurrentContent { get; }

        WindowState WindowState { get; set; }
    }
}
