/*
 * Settable state of a progress dialog: title and description texts, a numeric progress value, an
 * indeterminate flag and a cancel callback.
 */
using Telvonex.UI.Mvvm;
using System;

namespace CameraCompanion.Common.UI.Progress.Private
{
    /// <summary>
    /// Implemented by ProgressDialogViewModel.
    /// </summary>
    internal interface IProgressDialogViewModel : IExtendedDialogViewModelBase
    {
        string Title { get; set; }

        string Description { get; set; }

        double ProgressValue { get; set; }

        bool IsIndeterminate { get; set; }

        /// <summary>
        /// CancelAction has a setter, so it can be replaced or left null.
        /// </summary>
        Action CancelAction { get; set; }
    }
}
