/*
 * Exposes a DialogContext; with no access modifier, the interface is internal.
 */
namespace CameraCompanion.Wizard.Dialog.Private
{
    interface IDialogParameters
    {
        DialogContext DialogContext { get; }
    }
}
