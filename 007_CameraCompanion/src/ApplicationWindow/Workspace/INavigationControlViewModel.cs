/*
 * View model contract for moving between the live view, recordings and configuration workspaces.
 * It gives one workspace object and one show command for each, plus flags for whether live view or
 * recordings is showing.
 */
using System.Windows.Input;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    /// <summary>
    /// The navigation between the workspaces.
    /// </summary>
    internal interface INavigationControlViewModel
    {
        IWorkspace LiveView { get; }

        IWorkspace Recordings { get; }

        IWorkspace Configuration { get; }

        ICommand ShowConfigurationCommand { get; }

        ICommand ShowLiveViewCommand { get; }

        ICommand ShowRecordingsCommand { get; }

        bool IsLiveViewWorkspaceShowing { get; }

        bool IsRecordingsWorkspaceShowing { get; }
    }
}
