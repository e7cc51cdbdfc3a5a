/*
 * A dialog view model contract that adds a single read-write flag, PendingUpdate, to the dialog
 * base.
 */
using Telvonex.UI.Mvvm;

namespace CameraCompanion.ApplicationUpdate.Private.OutdatedVersion
{
    /// <summary>
    /// Implemented by OutdatedVersionViewModel.
    /// </summary>
    internal interface IOutdatedVersionViewModel : IDialogViewModelBase
    {
        bool PendingUpdate { get; set; }
    }
}
