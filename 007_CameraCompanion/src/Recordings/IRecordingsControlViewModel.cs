/*
 * Declares a single-instance recordings workspace view model that is also a help source and a
 * tracked item. It exposes the selected camera name, the visibility of the play, pause,
 * fast-forward and slow-motion controls, and a command that saves the selection control height.
 */
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Common.Help;
using Common.Telemetry;
using CameraCompanion.ApplicationWindow.Workspace;

namespace CameraCompanion.Recordings
{
    [SingleInstance]
    interface IRecordingsControlViewModel : IWorkspace, IHelpSource, ITrackedItem
    {
        ICommand SaveSelectionControlHeightCommand { get; }
        string SelectedCameraName { get; }
        Visibility FastForwardVisibility { get; }
        Visibility SlowMotionVisibility { get; }
        Visibility PlayVisibility { get; }
        Visibility PauseVisibility { get; }
    }
}
