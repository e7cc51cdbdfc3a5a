using Common.Help;
using Common.Telemetry;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    /// <summary>
    /// One of the workspaces the workspace container switches between: live view, recordings or
    /// configuration.
    /// </summary>
    public interface IWorkspace : IHelpSource, ITrackedItem
    {
    }
}
