using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Telvonex.Core.Logging;

namespace CameraCompanion.Common.UI.Progress
{
    internal interface IProgressDialogViewModel
    {
        ICommand CancelCommand { get; }

        string Title { get; set; }

        string Description { get; set; }

        double ProgressValue { get; set; }

        bool IsIndeterminate { get; set; }

        bool IsCancelSupported { get; }

        Action CancelAction { get; set; }
    }
}
