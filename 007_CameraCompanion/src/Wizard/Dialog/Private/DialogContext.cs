/*
 * Enumerates four dialog kinds whose names match the four Show methods of IDialogDisplayer.
 */
namespace CameraCompanion.Wizard.Dialog.Private
{
    internal enum DialogContext
    {
        NoStorageSelected,
        StorageSelectionRequired,
        ReadMore,
        DeviceRestoreNeeded
    }
}
