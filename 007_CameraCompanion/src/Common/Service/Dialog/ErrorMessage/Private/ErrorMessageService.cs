/*
 * Shows warning and error message boxes with generic-error telemetry, one overload hosted by a
 * view model, but ShouldShowMessage can suppress them. Messages are dropped outside a site session
 * unless the caller allows it. They are also dropped whenever the error overlay has an error to
 * show, and then the blocked text is logged. Blank captions or messages are rejected before any
 * suppression check.
 */
using System;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.Session;
using Common.Telemetering;

namespace CameraCompanion.Common.Service.Dialog.ErrorMessage.Private
{
    internal class ErrorMessageService : IErrorMessageService
    {
        private readonly IViewService viewService;
        private readonly ISiteSessionService siteSessionService;
        /// <summary>
        /// The overlay service is resolved on first use, which is the first message that passes the
        /// session check.
        /// </summary>
        private readonly Lazy<IErrorOverlayService> errorOverlayService;

        public ErrorMessageService(IViewService viewService, ISiteSessionService siteSessionService, Lazy<IErrorOverlayService> errorOverlayService)
        {
            this.viewService = viewService;
            this.siteSessionService = siteSessionService;
            this.errorOverlayService = errorOverlayService;
        }

        public void ShowWarningMessage(string caption, string message, bool showOutsideSiteSession)
        {
            Parameter.RequiresNotNullOrWhiteSpace(caption);
            Parameter.RequiresNotNullOrWhiteSpace(message);

            if (!ShouldShowMessage(message, showOutsideSiteSession))
                return;

            viewService.ShowMessageBoxWithTelemetry(
                message,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Warning,
                TelemetryResources.GenericError);
        }

        public void ShowErrorMessage(string caption, string message, bool showOutsideSiteSession)
        {
            Parameter.RequiresNotNullOrWhiteSpace(caption);
            Parameter.RequiresNotNullOrWhiteSpace(message);

            if (!ShouldShowMessage(message, showOutsideSiteSession))
                return;

            viewService.ShowMessageBoxWithTelemetry(
                message,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                TelemetryResources.GenericError);
        }

        /// <summary>
        /// Works like the overload above but passes hostViewModel to the view service; the host
        /// must be non-null.
        /// </summary>
        public void ShowErrorMessage(IViewModelBase hostViewModel, string caption, string message, bool showOutsideSiteSession)
        {
            Parameter.RequiresNotNull(hostViewModel);
            Parameter.RequiresNotNullOrWhiteSpace(caption);
            Parameter.RequiresNotNullOrWhiteSpace(message);

            if (!ShouldShowMessage(message, showOutsideSiteSession))
                return;

            viewService.ShowMessageBoxWithTelemetry(
                hostViewModel,
                message,
                caption,
                MessageBoxButton.OK,
                MessageBoxImage.Error,
                TelemetryResources.GenericError);
        }

        private bool ShouldShowMessage(string message, bool showOutSideSiteSession)
        {
            // Example: with no active session and showOutsideSiteSession false, the message is
            // dropped silently without logging; with true it goes on to the overlay check.
            if (!siteSessionService.InSession && !showOutSideSiteSession)
                return false;

            // Because of this check, no message box appears while the overlay reports an error to
            // show, whatever the session state.
            if (errorOverlayService.Value.AnyErrorToShow)
            {
                Log.Info($"Blocking error message: {message}. Due to error overlay currently being shown.");
                return false;
            }

            return true;
        }
    }
}
