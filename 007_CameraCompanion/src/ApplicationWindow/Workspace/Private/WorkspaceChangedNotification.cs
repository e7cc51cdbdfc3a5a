/*
 * Immutable message naming the workspace that became current. The constructor checks newWorkspace
 * with Parameter.RequiresNotNull before storing it.
 */
using Telvonex.Core.Contracts;
using Common.Mediating;

namespace CameraCompanion.ApplicationWindow.Workspace.Private
{
    internal class WorkspaceChangedNotification : IMediatorData
    {
        public WorkspaceChangedNotification(IWorkspace newWorkspace)
        {
            Parameter.RequiresNotNull(newWorkspace);

            NewWorkspace = newWorkspace;
        }

        public IWorkspace NewWorkspace { get; }
    }
}
