/*
 * Holds the title, body text and registry value name for a confirmation dialog, without validating
 * any of them.
 */
namespace CameraCompanion.Common.ConfirmationDialog
{
    internal sealed class ConfirmationDialogParameters
    {
        public ConfirmationDialogParameters(string dialogTitle, string dialogContent, string dialogRegistryKey)
        {
            DialogTitle = dialogTitle;
            DialogContent = dialogContent;
            DialogRegistryKey = dialogRegistryKey;
        }

        public string DialogTitle { get; }
        public string DialogContent { get; }
        /// <summary>
        /// Name of the application registry value; ConfirmationDialogService skips the dialog when
        /// this value is present.
        /// </summary>
        public string DialogRegistryKey { get; }

    }
}
