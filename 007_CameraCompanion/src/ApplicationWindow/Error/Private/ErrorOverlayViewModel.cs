/*
 * Holds the overlay's state, meaning the error shown and whether anything is shown, and exposes
 * the commands for five buttons. Each command only publishes an ErrorOverlayActionNotification.
 * ErrorOverlayService, which also calls ShowOverlay, does the work and decides when the overlay
 * changes.
 */
using System.Windows.Input;
using CameraCompanion.NorraRia.Events.Notifications;
using Common.Mediating;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationWindow.Error.Private
{
    [SingleInstance]
    internal class ErrorOverlayViewModel : ViewModelBase, IErrorOverlayViewModel
    {
        private readonly IMediator mediator;

        public ErrorOverlayViewModel(IMediator mediator)
        {
            this.mediator = mediator;

            // The leave-session button maps to CloseOverlay, which dismisses the current error
            // without signing out.
            LeaveSessionCommand = new RelayCommand(() => SendEvent(ErrorOverlayAction.CloseOverlay));
            SignOutCommand = new RelayCommand(() => SendEvent(ErrorOverlayAction.SignOut));
            LogOutCommand = new RelayCommand(() => SendEvent(ErrorOverlayAction.LogOut));
            CloseApplicationCommand = new RelayCommand(() => SendEvent(ErrorOverlayAction.CloseApplication));
            RestartOfflineCommand = new RelayCommand(() => SendEvent(ErrorOverlayAction.RestartOffline));
        }

        public bool HasError
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public EventStreamError CurrentError
        {
            get => Get<EventStreamError>();
            private set => Set(value);
        }

        public ICommand SignOutCommand { get; }

        public ICommand LeaveSessionCommand { get; }

        public ICommand LogOutCommand { get; }

        public ICommand CloseApplicationCommand { get; }

        public ICommand RestartOfflineCommand { get; }

        public void ShowOverlay(EventStreamError error)
        {
            CurrentError = error;
            // Passing None hides the overlay: HasError becomes false while CurrentError holds
            // None.
            HasError = error != EventStreamError.None;
        }

        private void SendEvent(ErrorOverlayAction action)
        {
            mediator.NotifyNewData(new ErrorOverlayActionNotification(action));
        }
    }

}
