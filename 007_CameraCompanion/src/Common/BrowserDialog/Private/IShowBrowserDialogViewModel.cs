using System;

namespace CameraCompanion.Common.BrowserDialog.Private
{
    /// <summary>
    /// Implemented by ShowBrowserDialogViewModel.
    /// </summary>
    internal interface IShowBrowserDialogViewModel
    {
        Uri Path { get; }
    }
}
