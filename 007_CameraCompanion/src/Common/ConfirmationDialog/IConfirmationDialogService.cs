namespace CameraCompanion.Common.ConfirmationDialog
{
    /// <summary>
    /// Shows a confirmation dialog at most until the user confirms it.
    /// </summary>
    internal interface IConfirmationDialogService
    {
        /// <summary>
        /// Shows the confirmation dialog with specified parameters if its
        /// setting hasn't been confirmed.
        /// </summary>
        /// <param name="parameters">Confirmation dialog's parameters.</param>
        void ShowIfNotConfirmed(ConfirmationDialogParameters parameters);
    }
}
