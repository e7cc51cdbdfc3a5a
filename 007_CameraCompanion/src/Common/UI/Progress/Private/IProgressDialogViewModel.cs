using System;

namespace CameraCompanion.Common.UI.Progress.Private
{
    /// <summary>
    /// Implemented by ProgressDialogViewModel.
    /// </summary>
    internal interface IProgressDialogViewModel
    {
        string Title { get; set; }

        string Description { get; set; }

        double ProgressValue { get; set; }

        bool IsIndeterminate { get; set; }

        Action CancelAction { get; set; }
    }
}
