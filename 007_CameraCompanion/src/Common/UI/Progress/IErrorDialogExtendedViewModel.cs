/*
 * Read-only state for an error dialog: the device groups that have errors, a flag for whether
 * every device failed, and the warning text to show.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.UI.Progress.Private;

namespace CameraCompanion.Common.UI.Progress
{
    /// <summary>
    /// Implemented by ErrorDialogExtendedViewModel.
    /// </summary>
    public interface IErrorDialogExtendedViewModel : IExtendedDialogViewModelBase
    {
        IReadOnlyList<IDeviceGroupViewModel> DevicesWithError { get; }

        bool AllDevicesFailed { get; }

        string WarningText { get; }
    }
}
