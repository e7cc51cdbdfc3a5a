/*
 * Carries only the StorageSelectionRequired dialog context, set in the constructor; no other data
 * goes to the dialog.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private
{
    internal class StorageSelectionRequiredParameters : IDialogParameters
    {
        public StorageSelectionRequiredParameters()
        {
            DialogContext = DialogContext.StorageSelectionRequired;
        }

        public DialogContext DialogContext { get; }
    }
}
