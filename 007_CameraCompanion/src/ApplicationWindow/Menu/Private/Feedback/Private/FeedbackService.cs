/*
 * Shows the feedback dialog, and when the user confirms it, starts sending the chosen category and
 * message while a progress dialog is shown for the send task. After the progress dialog returns, a
 * success message box is shown with telemetry. A FeedbackException from the send shows an error
 * message instead. A dialog result of false or null ends the call without sending anything.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Common.UI.Progress;
using CameraCompanion.Properties;
using Common.Telemetering;

namespace CameraCompanion.ApplicationWindow.Menu.Private.Feedback.Private
{
    internal class FeedbackService : IFeedbackService
    {
        private readonly IFeedbackSender feedbackSender;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IErrorMessageService errorMessageService;
        /// <summary>
        /// Called once per dialog, so every opening gets its own view model.
        /// </summary>
        private readonly Func<IFeedbackDialogViewModel> feedbackDialogViewModelProvider;

        public FeedbackService(IFeedbackSender feedbackSender, IViewService viewService,
            IProgressService progressService, Func<IFeedbackDialogViewModel> feedbackDialogViewModelProvider, IErrorMessageService errorMessageService)
        {
            this.feedbackSender = feedbackSender;
            this.viewService = viewService;
            this.progressService = progressService;
            this.feedbackDialogViewModelProvider = feedbackDialogViewModelProvider;
            this.errorMessageService = errorMessageService;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "No resources to release.")]
        public async Task ShowFeedbackDialogAsync(IViewModelBase owner)
        {
            var viewModel = feedbackDialogViewModelProvider();
            var result = viewService.ShowDialog<FeedbackDialog>(owner, viewModel);
            // ShowDialog yields a nullable bool; only an explicit true continues, so closing the
            // window or cancelling sends nothing.
            if (result == true)
            {
                try
                {

                    // The send starts here and runs while the progress dialog awaits it;
                    // CancellationToken.None means this path never cancels it.
                    var task = feedbackSender.SendFeedbackAsync(viewModel.CurrentItem.Category, viewModel.Message, CancellationToken.None);
                    // ConfigureAwait(true) resumes on the captured context, so the message boxes
                    // below are shown from the UI thread.
                    await progressService
                        .ShowProgressDialogAsync(owner, task,
                            Resources.HelpButtonControlViewModel_Feedback, Resources.HelpButtonControlViewModel_FeedbackProgress)
                        .ConfigureAwait(true);

                    // Regex.Unescape turns escape sequences in the resource text, such as \n, into
                    // real characters before display.
                    viewService.ShowMessageBoxWithTelemetry(owner,
                        Regex.Unescape(Resources.HelpButtonControlViewModel_FeedbackSent),
                        Resources.HelpButtonControlViewModel_FeedbackSentTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information,
                        TelemetryResources.FeedbackSent);
                }
                catch (FeedbackException)
                {
                    // Only FeedbackException is handled; any other exception from the send or the
                    // progress dialog propagates to the caller.
                    errorMessageService.ShowErrorMessage(owner,
                    Resources.HelpButtonControlViewModel_FeedbackSentTitle,
                    Regex.Unescape(Resources.HelpButtonControlViewModel_FeedbackError), true);
                }
            }
        }
    }
}
