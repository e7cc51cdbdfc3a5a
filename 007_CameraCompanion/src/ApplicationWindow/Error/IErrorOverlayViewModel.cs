using System.Windows.Input;
using CameraCompanion.NorraRia.Events.Notifications;
using Common.Mediating;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Error
{
    /// <summary>
    /// The overlay that covers the main window while the event stream reports an error.
    /// </summary>
    internal interface IErrorOverlayViewModel
    {
        bool HasError { get; }

        EventStreamError CurrentError { get; }

        ICommand SignOutCommand { get; }

        ICommand LogOutCommand { get; }

        void ShowOverlay(EventStreamError error);
    }
}
