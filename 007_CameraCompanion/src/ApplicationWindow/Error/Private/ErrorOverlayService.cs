/*
 * Tracks the event-stream errors that are currently active, shows the oldest of them in the error
 * overlay, and carries out the action the user picks there. Reports from the reporter's
 * StatusChanged stream update a list guarded by errorListLock. After each change the overlay shows
 * the list's first entry, or None when the list is empty. Overlay actions arrive as mediator
 * notifications and run one at a time, and sign-out and log-out remove the shown error only after
 * the helper finishes. None of this happens until Start is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using Common.Extensions;
using Common.Mediating;
using Common.Windows;
using JetBrains.Annotations;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.SignOut;

namespace CameraCompanion.ApplicationWindow.Error.Private
{
    [SingleInstance]
    internal class ErrorOverlayService : IErrorOverlayService
    {
        private readonly IEventStreamErrorReporter eventStreamErrorReporter;
        private readonly IDispatcherService dispatcherService;
        private readonly IMediator mediator;
        private readonly Lazy<IMainWindowViewModel> mainWindowViewModel;
        private readonly IFlashWindowHelper flashWindowHelper;
        private readonly IErrorOverlayViewModel errorOverlayViewModel;
        private readonly ISignOutHelper signOutHelper;
        /// <summary>
        /// Guards activeErrors; every read and write of the list, including the one in
        /// UpdateErrorOverlay, happens while holding it.
        /// </summary>
        private readonly object errorListLock = new object();
        /// <summary>
        /// Ordered by arrival: Add appends, so the oldest active error is the one on screen.
        /// </summary>
        private readonly IList<EventStreamError> activeErrors;

        [UsedImplicitly]
        public ErrorOverlayService(Lazy<IMainWindowViewModel> mainWindowViewModel, IEventStreamErrorReporter eventStreamErrorReporter, IErrorOverlayViewModel errorOverlayViewModel, IDispatcherService dispatcherService, IMediator mediator,
            Func<Application, IFlashWindowHelper> flashWindowHelper, ISignOutHelper signOutHelper)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.eventStreamErrorReporter = eventStreamErrorReporter;
            this.errorOverlayViewModel = errorOverlayViewModel;
            this.dispatcherService = dispatcherService;
            this.mediator = mediator;
            this.signOutHelper = signOutHelper;
            // The flash helper is built once, for the application object that is current at
            // construction.
            this.flashWindowHelper = flashWindowHelper(Application.Current);
            activeErrors = new List<EventStreamError>();
        }

        public bool AnyErrorToShow
        {
            get
            {
                lock (errorListLock)
                {
                    return activeErrors.Any();
                }
            }
        }

        public IReadOnlyList<EventStreamError> Errors
        {
            get
            {
                lock (errorListLock)
                {
                    return activeErrors.ToReadOnlyList();
                }
            }
        }

        public void Start()
        {
            eventStreamErrorReporter.StatusChanged.Subscribe(HandleError);
            // Concat subscribes to each FromAsync only after the previous one completes, so an
            // action such as sign-out finishes and removes its error before the next action
            // starts.
            mediator.DataObservable<ErrorOverlayActionNotification>().Select(notification =>
                                                                                                  Observable.FromAsync(
                                                                                                      () => HandleOverlayActionAsync(notification)))
                .Concat()
                .Subscribe();
        }

        public void Dispose()
        {
        }

        private async Task HandleOverlayActionAsync(ErrorOverlayActionNotification notification)
        {
            switch (notification.Action)
            {
                case ErrorOverlayAction.CloseOverlay:
                    CloseCurrentError();
                    break;
                case ErrorOverlayAction.SignOut:
                    await HandleSignOutAsync();
                    break;
                case ErrorOverlayAction.LogOut:
                    await HandleLogOutAsync();
                    break;
                case ErrorOverlayAction.CloseApplication:
                    HandleCloseApplication();
                    break;
                case ErrorOverlayAction.RestartOffline:
                    Log.Info("ControlEvent - Restart Offline");
                    signOutHelper.RestartOffline();
                    break;
                default:
                    throw new InvalidOperationException("Invalid action: " + nameof(notification.Action));
            }
        }

        private void HandleError(EventStreamErrorNotification errorNotification)
        {
            lock (errorListLock)
            {
                // None is not an error to track, so it never enters the list.
                if (errorNotification.Error == EventStreamError.None)
                {
                    return;
                }

                if (!errorNotification.IsActive)
                {
                    // A cleared error is removed even if it is not the one on screen; the overlay
                    // then falls back to the next oldest error or hides.
                    activeErrors.Remove(errorNotification.Error);
                    UpdateErrorOverlay();
                    return;
                }

                // Each error kind appears at most once in the list.
                var errorAlreadyExists = activeErrors.Contains(errorNotification.Error);
                if (errorAlreadyExists)
                {
                    return;
                }

                var isConnectionError = IsConnectionError(errorNotification);
                // While InvalidRefreshToken is active, Connection and RefreshTokenError reports
                // are dropped.
                if (isConnectionError && activeErrors.Contains(EventStreamError.InvalidRefreshToken))
                {
                    return;
                }

                if (errorNotification.Error == EventStreamError.InvalidRefreshToken)
                {
                    // Example: with the list at [Connection], an InvalidRefreshToken report
                    // removes Connection and leaves [InvalidRefreshToken], so the overlay
                    // switches; an active RefreshTokenError is not removed here.
                    activeErrors.Remove(EventStreamError.Connection);
                }

                activeErrors.Add(errorNotification.Error);
                UpdateErrorOverlay();
            }
        }

        private static bool IsConnectionError(EventStreamErrorNotification errorNotification)
        {
            return errorNotification.Error == EventStreamError.Connection || errorNotification.Error == EventStreamError.RefreshTokenError;
        }

        private void CloseCurrentError()
        {
            Log.Info("ControlEvent - Close current error with no further action.");
            RemoveCurrentError();
        }

        private async Task HandleSignOutAsync()
        {
            Log.Info("ControlEvent - Sign Out and Show Sign In Page");
            await signOutHelper.SignOutAndShowSignInPageAsync();
            // The shown error is removed only once sign-out completes, so the overlay stays up
            // until then.
            RemoveCurrentError();
        }

        private async Task HandleLogOutAsync()
        {
            Log.Info("ControlEvent - Log Out and Show Sign In Page");
            await signOutHelper.LogOutAndShowSignInPageAsync();
            RemoveCurrentError();
        }

        private void HandleCloseApplication()
        {
            Log.Info("ControlEvent - OnClose.");
            // The close command runs on the UI thread, and the lazily created main-window view
            // model is resolved only at this point.
            dispatcherService.BeginDispatchOnUIThread(() => { mainWindowViewModel.Value.CloseCommand.Execute(null); });
        }

        private void ShowOverlay(EventStreamError errorToShow)
        {
            // Showing the same error again does nothing, so a change elsewhere in the list does
            // not close dialogs or flash the window again.
            if (errorToShow == errorOverlayViewModel.CurrentError)
            {
                return;
            }

            errorOverlayViewModel.ShowOverlay(errorToShow);
            // Hiding the overlay needs no UI work beyond the view model update.
            if (errorToShow == EventStreamError.None)
            {
                return;
            }

            // Queued to the UI thread: every window owned by the main window is closed, and a
            // minimized main window is flashed.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                CloseDialogs(Application.Current.MainWindow);
                if (Application.Current.MainWindow?.WindowState == WindowState.Minimized)
                {
                    flashWindowHelper.StartFlashing();
                }
            });
        }

        private void UpdateErrorOverlay()
        {
            // Callers hold errorListLock when this runs.
            var errorToShow = activeErrors.Any() ? activeErrors.First() : EventStreamError.None;
            ShowOverlay(errorToShow);
        }

        private void RemoveCurrentError()
        {
            lock (errorListLock)
            {
                // Removes whichever error the view model currently shows; if it has already left
                // the list, Remove does nothing and the overlay is recomputed anyway.
                activeErrors.Remove(errorOverlayViewModel.CurrentError);
                UpdateErrorOverlay();
            }
        }

        private static void CloseDialogs(Window window)
        {
            // With no main window there is nothing to close.
            if (window == null)
            {
                return;
            }

            foreach (Window ownedWindow in window.OwnedWindows)
            {
                ownedWindow.Close();
            }
        }
    }
}
