using System;
using CameraCompanion.ApplicationWindow.Workspace.Private;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    /// <summary>
    /// Changes the shown workspace and tells of the change.
    /// </summary>
    internal interface IWorkspacePublisher
    {
        IObservable<WorkspaceChangedNotification> OnWorkspaceChanged { get; }

        void ChangeWorkspace(IWorkspace newWorkspace);
    }
}
