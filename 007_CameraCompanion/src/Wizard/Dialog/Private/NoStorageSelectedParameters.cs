/*
 * Carries only the NoStorageSelected dialog context, set in the constructor; no other data goes to
 * the dialog.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Wizard.Dialog.Private
{
    internal class NoStorageSelectedParameters : IDialogParameters
    {
        public NoStorageSelectedParameters()
        {
            DialogContext = DialogContext.NoStorageSelected;
        }

        public DialogContext DialogContext { get; }
    }
}
