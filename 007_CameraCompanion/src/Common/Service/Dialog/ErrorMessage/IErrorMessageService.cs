using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.Service.Dialog.ErrorMessage
{
    /// <summary>
    /// Shows error and warning messages to the user and reports them to telemetry.
    /// showOutsideSiteSession marks messages that are not tied to the camera system session. The
    /// overload with a host view model shows the message over that view model.
    /// </summary>
    public interface IErrorMessageService
    {
        /// <summary>
        /// Shows an error message to user (regardless user has changed device
        /// session or not).
        /// 
        /// For this method NBA also reports an error, because error message is user readable, not data model readable.
        /// </summary>
        /// <param name="caption">The caption text.</param>
        /// <param name="message">The message shown to the user.
        /// New line ('\n') will be replaced with white space in Telemetry.</param>
        /// <param name="showOutsideSiteSession"> true if message shown to user 
        /// has no relation to camera system session.</param>
        void ShowErrorMessage(string caption, string message, bool showOutsideSiteSession = false);

        /// <summary>
        /// Shows an error message to user (regardless user has changed device
        /// session or not).
        /// 
        /// For this method NBA also reports an error, because error message is user readable, not data model readable.
        /// </summary>
        /// <param name="caption">The caption text.</param>
        /// <param name="message">
        /// The message shown to the user. The new line in Telemetry will be
        /// replaced with white space.
        /// </param>
        /// <param name="showOutsideSiteSession">
        /// True if message shown to the user has no relation to camera system
        /// session.
        /// </param>
        void ShowErrorMessage(
            IViewModelBase hostViewModel, string caption, string message, bool showOutsideSiteSession = false);

        /// <summary>
        /// Shows a warning message to user (regardless user has changed device
        /// session or not).
        /// 
        /// For this method NBA also reports an warning, because message is user readable, not data model readable.
        /// </summary>
        /// <param name="caption">The caption text.</param>
        /// <param name="message">The message shown to the user. New line ('\n') 
        /// will be replaced with white space in Telemetry.</param>
        /// <param name="showOutsideSiteSession"> true if message shown to user 
        /// has no relation to camera system session.</param>
        void ShowWarningMessage(string caption, string message, bool showOutsideSiteSession = false);
    }
}
