/*
 * Three read-only flags telling whether the live view, recordings and configuration workspaces may
 * be opened.
 */
namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    /// <summary>
    /// Implemented by WorkspaceAccessService.
    /// </summary>
    internal interface IWorkspaceAccessService
    {
        bool CanAccessLiveView { get; }

        bool CanAccessRecordings { get; }

        bool CanAccessConfiguration { get; }
    }
}
