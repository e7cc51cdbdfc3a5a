using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;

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

        int ErrorCount { get; }
    }
}
