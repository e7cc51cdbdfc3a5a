/*
 * View model for the confirmation dialog. Title and content are set once from the parameters.
 * IsConfirmed has a public setter so the view can record the user's choice, which
 * ConfirmationDialogService reads after the dialog closes.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Common.ConfirmationDialog.Private
{
    internal sealed class ConfirmationDialogViewModel : DialogViewModelBase, IConfirmationDialogViewModel
    {
        public ConfirmationDialogViewModel(ConfirmationDialogParameters parameters)
        {
            DialogContent = parameters.DialogContent;
            DialogTitle = parameters.DialogTitle;
        }

        public bool IsConfirmed
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string DialogContent
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string DialogTitle
        {
            get => Get<string>();
            private set => Set(value);
        }
    }
}
