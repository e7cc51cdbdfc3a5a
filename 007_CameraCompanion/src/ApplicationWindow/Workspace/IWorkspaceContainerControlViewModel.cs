using CameraCompanion.ApplicationWindow;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    /// <summary>
    /// The screen that holds the workspaces.
    /// </summary>
    internal interface IWorkspaceContainerControlViewModel : IMainWindowContent
    {
    }
}
